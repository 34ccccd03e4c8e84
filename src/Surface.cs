using System;
using System.IO;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;

namespace Nano_Visualizer
{
    /// <summary>
    /// The Surface object represents a "surface" from an input dataset.
    /// Image inputs are converted to their greyscale intensity, which is used as the height of the surface.
    /// </summary>
    public class Surface
    {
        private int datasetHeight;
        private int datasetWidth;
        private double datasetMinvalue = 0d;
        private double datasetMaxvalue = 0d;
        public bool has3DData()
        {
            // True only after generate3DDataFromSurfaceArray has run.
            return iFaceIndex != null;
        }

        private Bitmap surfaceBitmap = null;  //viewer window thinks bitmap contains a landscape

        public double[,] surfaceArray = null; //surfaceArray contains a height-matrix
        public double[,] surfaceArrayScaled = null;
        public double[,] surfaceFrequencyArray = null; //frequency array - use FFT functions to work with this!

        //three dimensional data to render with OpenGL:
        //vertex coordinates of triangles
        public double[,] dVertex = null;
        //normal for every vertex to calculate lighting
        public double[,] dNormal = null;
        //color at the vertices
        public double[,] dVertexColor = null;
        //how to connect the vertices with the triangle primitive
        public int[,] iFaceIndex = null;

        /// <summary>
        /// The flat arrays hold the same values as the 2D ones in the same order: 3 entries per
        /// vertex or normal, 4 per colour and 6 per face. Index i in a 2D array maps to 3*i, 4*i or
        /// 6*i here.
        /// </summary>
        public double[] dVertexFlat = null;
        public double[] dNormalFlat = null;
        public double[] dVertexColorFlat = null;
        public int[] iFaceIndexFlat = null;

        public Surface()
        {
        }

        /// <summary>
        /// Constructs a surface from the surface_array.
        /// We could just call the surface_array the "Height Map" to make things simple.
        /// The height map is then used to generate the vertices, normals and color intensities
        /// that are needed for rendering.
        /// </summary>
        public void generate3DDataFromSurfaceArray()
        {
            //scale our surface array to [0,1]
            recalculateSurfaceArrayScaled();

            dVertex = new double[datasetHeight * datasetWidth, 3];
            dNormal = new double[datasetHeight * datasetWidth, 3];
            dVertexColor = new double[datasetHeight * datasetWidth, 4];

            // One face per triangle, two triangles per grid cell. A 3x3 surface gives 2 * 2 * 2 =
            // 8 faces. A surface with a single row or column gives 0.
            iFaceIndex = new int[2 * (datasetHeight - 1) * (datasetWidth - 1), 6];
            //fit one vertex at every pixel of the image, surface_array

            //flat copies of the same data

            dVertexFlat = new double[datasetHeight * datasetWidth * 3];
            dNormalFlat = new double[datasetHeight * datasetWidth * 3];
            dVertexColorFlat = new double[datasetHeight * datasetWidth * 4];
            iFaceIndexFlat = new int[2 * (datasetHeight - 1) * (datasetWidth - 1) * 6];


            int x, y = 0;

            int gridcount = 0;
            // gridcount equals y * datasetWidth + x here, so vertex rows are laid out one image
            // row after another.
            for (y = 0; y < datasetHeight; ++y)
            {
                for (x = 0; x < datasetWidth; ++x)
                {
                    // Vertex  x, y = xy surface coordinate
                    dVertex[gridcount, 0] = (double)x / datasetWidth * 2.0 - 1.0;
                    // x / width * 2 - 1 maps columns into [-1, 1 - 2/width). For width 4 that is
                    // -1, -0.5, 0, 0.5, so the last column never reaches +1. Rows map the same
                    // way.
                    dVertex[gridcount, 1] = (double)y / datasetHeight * 2.0 - 1.0;
                    // Scaled height 0..1 becomes z in -1..1.
                    dVertex[gridcount, 2] = surfaceArrayScaled[x, y] * 2.0 - 1.0; // height = z

                    // Normal
                    dNormal[gridcount, 0] = 0.0;
                    dNormal[gridcount, 1] = 0.0;
                    // Every normal points along -z whatever the slope, so lighting does not follow
                    // the relief.
                    dNormal[gridcount, 2] = -1.0;

                    // Color (r, g, b)
                    dVertexColor[gridcount, 0] = 0.3; //.r
                    // Green is height / 1.2, at most about 0.833, matching the bitmap colour. The
                    // fourth slot of dVertexColor is never written and stays 0.
                    dVertexColor[gridcount, 1] = surfaceArrayScaled[x, y] / 1.2;       //.g
                    dVertexColor[gridcount, 2] = 0.0;                                           //.b
                    // Vertex  x, y = xy surface coordinate
                    dVertexFlat[3 * gridcount + 0] = (double)x / datasetWidth * 2.0 - 1.0;
                    dVertexFlat[3 * gridcount + 1] = (double)y / datasetHeight * 2.0 - 1.0;
                    dVertexFlat[3 * gridcount + 2] = surfaceArrayScaled[x, y] * 2.0 - 1.0; // height = z

                    // Normal
                    dNormalFlat[3 * gridcount + 0] = 0.0;
                    dNormalFlat[3 * gridcount + 1] = 0.0;
                    dNormalFlat[3 * gridcount + 2] = -1.0;

                    // Color (r, g, b, a)
                    dVertexColorFlat[4 * gridcount + 0] = 0.3; //.r
                    dVertexColorFlat[4 * gridcount + 1] = surfaceArrayScaled[x, y] / 1.2;       //.g
                    dVertexColorFlat[4 * gridcount + 2] = 0.0;    //.b
                    // Alpha is 0 for every vertex.
                    dVertexColorFlat[4 * gridcount + 3] = 0.0;                                           //.a
                    gridcount++;
                }
            }
            //triangle output scheme
            //
            // 0-----1
            // |   / |
            // |  /  |
            // | /   |
            // 2-----3
            gridcount = 0;
            // Cells stop one short of each edge because every cell uses its right and lower
            // neighbours.
            for (y = 0; y < datasetHeight - 1; ++y)
            {
                for (x = 0; x < datasetWidth - 1; ++x)
                {
                    // upper left triangle
                    iFaceIndex[gridcount, 0] = datasetWidth * y + x;
                    iFaceIndex[gridcount, 1] = datasetWidth * y + (x + 1);
                    iFaceIndex[gridcount, 2] = datasetWidth * (y + 1) + x;
                    // upper left triangle, duplicate for different shading at triangles edges
                    iFaceIndex[gridcount, 3] = datasetWidth * y + x;
                    iFaceIndex[gridcount, 4] = datasetWidth * y + (x + 1);
                    iFaceIndex[gridcount, 5] = datasetWidth * (y + 1) + x;

                    iFaceIndexFlat[6 * gridcount + 0] = datasetWidth * y + x;
                    iFaceIndexFlat[6 * gridcount + 1] = datasetWidth * y + (x + 1);
                    iFaceIndexFlat[6 * gridcount + 2] = datasetWidth * (y + 1) + x;
                    // upper left triangle, duplicate for different shading at triangles edges
                    iFaceIndexFlat[6 * gridcount + 3] = datasetWidth * y + x;
                    iFaceIndexFlat[6 * gridcount + 4] = datasetWidth * y + (x + 1);
                    iFaceIndexFlat[6 * gridcount + 5] = datasetWidth * (y + 1) + x;
                    gridcount++;

                    // lower right triangle
                    iFaceIndex[gridcount, 0] = datasetWidth * (y + 1) + (x + 1);
                    iFaceIndex[gridcount, 1] = datasetWidth * (y + 1) + x;
                    iFaceIndex[gridcount, 2] = datasetWidth * y + (x + 1);
                    // lower right triangle, duplicate for different shading at triangles edges
                    iFaceIndex[gridcount, 3] = datasetWidth * (y + 1) + (x + 1);
                    iFaceIndex[gridcount, 4] = datasetWidth * (y + 1) + x;
                    iFaceIndex[gridcount, 5] = datasetWidth * y + (x + 1);

                    iFaceIndexFlat[6 * gridcount + 0] = datasetWidth * (y + 1) + (x + 1);
                    iFaceIndexFlat[6 * gridcount + 1] = datasetWidth * (y + 1) + x;
                    iFaceIndexFlat[6 * gridcount + 2] = datasetWidth * y + (x + 1);
                    // lower right triangle, duplicate for different shading at triangles edges
                    iFaceIndexFlat[6 * gridcount + 3] = datasetWidth * (y + 1) + (x + 1);
                    iFaceIndexFlat[6 * gridcount + 4] = datasetWidth * (y + 1) + x;
                    iFaceIndexFlat[6 * gridcount + 5] = datasetWidth * y + (x + 1);

                    gridcount++;
                }
            }

        }

        /// <summary>
        /// Surface.loadFromFileOpenDialog() loads a surface file from a system-driven prompt.
        /// </summary>
        public bool loadFromFileOpenDialog()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = ".";
            ofd.Filter = "All valid surface files (Greyscale images, HDF and SDS files)|*.bmp;*.hdf;*.sds;*.emf;*.exif;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.wmf|SDS - Extracted Data tables (*.sds)|*.sds|HDF - Microscope Data File (*.hdf)|*.hdf|BMP - Greyscale Windows Bitmap (*.bmp)|*.bmp|EMF - Greyscale Enhanced Windows metafile (*.emf)|*.emf|EXIF - Greyscale Exchangeable Image File (*.exif)|*.exif|GIF - Greyscale Graphics Interchange Format (*.gif)|*.gif|JPEG - Greyscale Joint Photographic Experts Group (*.jpg;*.jpeg)|*.jpg;*.jpeg|PNG - Greyscale W3C Portable Network Graphics (*.png)|*.png|TIFF - Greyscale Tag Image File Format (*.tif)|*.tif|WMF - GreyscaleWindows Metafile (*.wmf)|*.wmf|All files (*.*)|*.*";
            // FilterIndex is 1-based, so this selects the combined "All valid surface files"
            // entry.
            ofd.FilterIndex = 1;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                loadFromFile(ofd.FileName);
                // true means the dialog was confirmed and loadFromFile ran.
                return true;
            }
            return false;
        }
        /// <summary>
        /// Surface.updatePicBox( picturebox ) will point the picBox.Image to the displayed Bitmap.
        /// </summary>
        /// <param name="picBox"></param>
        public void updatePicBox(PictureBox picBox)
        {
            picBox.Image = surfaceBitmap;
        }

        /// <summary>
        /// Surface.loadFromFile(filename) will load a file, of any supported file type, into the Surface.
        /// </summary>
        /// <param name="filename"></param>
        private void loadFromFile(string filename)
        {
            // Surrounding spaces and double quotes are stripped, so a pasted quoted path still
            // opens.
            filename = filename.Trim(' ', '"');
            string fileex = filename.ToLower();
            // Extensions are matched case-insensitively. Anything that is neither .sds nor .hdf is
            // handed to the Bitmap loader, including names from the "All files" filter.
            if (fileex.EndsWith(".sds"))
            {
                //sds file type detected
                loadSurfaceFromSDSFile(filename);
            }
            else if (fileex.EndsWith(".hdf"))
            {
                loadSurfaceFromHDFFile(filename);
            }
            else {
                //open as image
                loadSurfaceFromImageFile(filename);
            }

            //make the new bitmap from the surface scale
            recalculateBitmapFromSurfaceArray();

        }
        /// <summary>
        /// Surface.loadSurfaceFromHDFFile(filename) loads from a HDF file.
        /// </summary>
        /// <param name="filename"></param>
        private void loadSurfaceFromHDFFile(string filename)
        {
            MessageBox.Show("Sorry, HDF files are not directly supported yet. Please use the supplie HDF2SDS.exe to extract the SDS data tables.");
            return;
        }

        /// <summary>
        /// Surface.Surface() constructs an empty Surface based on height and width.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public Surface(int width, int height)
        {
            // All arrays are indexed [x, y], width first.
            surfaceArray = new double[width, height];
            surfaceArrayScaled = new double[width, height];
            surfaceFrequencyArray = new double[width, height];
            surfaceBitmap = new Bitmap(width, height);
            this.datasetHeight = height;
            this.datasetWidth = width;
        }
        /// <summary>
        /// Surface.Surface( bitmap ) constructs an object starting with a (Greyscale) Bitmap
        /// </summary>
        /// <param name="bmp"></param>
        public Surface(Bitmap bmp)
        {
            // Only the bitmap is copied. The arrays stay null and width and height stay 0 until a
            // load fills them.
            this.surfaceBitmap = new Bitmap(bmp);
        }
        /// <summary>
        /// Surface.Surface( surfac, startX, startY, endWidth, endHeight ) makes a smaller sample array from the parent.
        /// </summary>
        /// <param name="fromSurface"></param>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public Surface(Surface fromSurface, int startX, int startY, int width, int height)
        {
            // The new surface has its own arrays. Only surfaceArray is copied, while the scaled
            // and frequency arrays stay zero and min and max stay 0 until recalculated.
            this.surfaceArray = new double[width, height];
            this.surfaceArrayScaled = new double[width, height];
            this.surfaceFrequencyArray = new double[width, height];
            this.surfaceBitmap = new Bitmap(width, height);
            this.datasetHeight = height;
            this.datasetWidth = width;

            int x;
            int y;

            for (y = 0; y < height; y++)
            {
                for (x = 0; x < width; x++)
                {
                    // startX + width and startY + height must not exceed the parent's dimensions.
                    this.surfaceArray[x, y] = fromSurface.surfaceArray[startX + x, startY + y];
                }
            }

        }

        /// <summary>
        /// Surface.c is the discrete fourier transform c-function.
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private double c(double i)
        {
            // Weight for the zero-frequency term is 1/sqrt(2), about 0.7071. Every other index
            // weighs 1.
            if (i != 0)
            {
                return 1;
            }
            else {
                return 1.0 / System.Math.Sqrt(2);
            }
        }
        /// <summary>
        /// Surface.generateFrequencyArray calculates the frequency array using the 2D discrete fourier transform.
        /// </summary>
        public void generateFrequencyArray()
        {
            int x, y, u, w;

            // Both loops run to the width only, so the surface is taken as square (N by N). This
            // is the 2D DCT-II with orthonormal scaling: F[x,y] = 2/N * c(x) * c(y) * sum of
            // f[u,w] * cos((2u+1)x*pi/2N) * cos((2w+1)y*pi/2N).
            double N = datasetWidth;
            double pi = Math.PI; //3.14159265358979323846;

            for (y = 0; y < N; y++)
            {
                for (x = 0; x < N; x++)
                {
                    //henceforth shall be known as "The Fourier Summation"
                    double tsum = 0;
                    for (w = 0; w < N; w++)
                    {
                        for (u = 0; u < N; u++)
                        {
                            tsum += surfaceArray[u, w] * Math.Cos((2 * u + 1) * x * pi / (2 * N)) * Math.Cos((2 * w + 1) * y * pi / (2 * N));
                        }
                    }

                    // For x = y = 0 the factor is 2/N * 1/2 = 1/N. An 8x8 surface of all 1.0 gives
                    // a sum of 64 and F[0,0] = 8, and every other coefficient is near 0.
                    surfaceFrequencyArray[x, y] = 2.0 / N * c(x) * c(y) * tsum;
                }
            }
        }
        /// <summary>
        /// Surface.getNewFrequencyMatrixByMultiplingFrequencyMatricies performs the multiplication of the two surfaceFrequencyArrays and puts them in the current object.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public void getNewFrequencyMatrixByMultiplingFrequencyMatricies(Surface a, Surface b)
        {
            int x, y;
            for (y = 0; y < datasetHeight; y++)
            {
                for (x = 0; x < datasetWidth; x++)
                {
                    int k;
                    double tsum = 0.0;
                    // Sum over k of a[k,y] * b[x,k], the matrix product A*B with the first index
                    // as column and the second as row. The result is sized by this surface, so a
                    // needs at least datasetHeight rows and b at least datasetWidth columns, both
                    // reaching a.width() along k.
                    for (k = 0; k < a.width(); k++)
                    {
                        tsum += a.surfaceFrequencyArray[k, y] * b.surfaceFrequencyArray[x, k];
                    }
                    this.surfaceFrequencyArray[x, y] = tsum;
                }
            }

        }
        /// <summary>
        /// Surface.integrateSurfaceArray sums the current surface array (and returns the sum).
        /// </summary>
        /// <returns></returns>
        public double integrateSurfaceArray()
        {
            int x, y;
            double sum = 0;
            for (y = 0; y < this.datasetHeight; y++)
            {
                for (x = 0; x < this.datasetWidth; x++)
                {
                    sum += this.surfaceArray[x, y];
                }
            }
            return sum;
        }

        /// <summary>
        /// Surface.generateSurfaceArrayFromFrequencyArray performs an inverse DFT on the current fourier space
        /// Assumes that the dimensions of the frequency array have not been changed.
        /// The surface array must have the same dimenions, as well.
        /// By definition, the dimensions must be equal.
        /// </summary>
        public void generateSurfaceArrayFromFrequencyArray()
        {
            int x;
            int y;
            int u;
            int v;

            double N = this.datasetWidth; //again, N = datasetWidth = datasetHeight
            double pi = Math.PI;

            for (y = 0; y < N; y++)
            {
                for (x = 0; x < N; x++)
                {

                    //henceforth referred to as "The Fourier Summation"
                    double tsum = 0;
                    for (v = 0; v < N; v++)
                    {
                        for (u = 0; u < N; u++)
                        {
                            // The inline weights are c(u) * c(v) from the forward transform. With
                            // the same 2/N factor the pair is orthonormal, so running
                            // generateFrequencyArray and then this method returns the original
                            // heights up to rounding.
                            tsum = tsum + ((u == 0) ? (1.0 / System.Math.Sqrt(2)) : 1) * ((v == 0) ? (1.0 / System.Math.Sqrt(2)) : 1) * this.surfaceFrequencyArray[u, v] *
                                     System.Math.Cos((2 * x + 1) * u * pi / (2 * N)) *
                                     System.Math.Cos((2 * y + 1) * v * pi / (2 * N));
                        }
                    }

                    this.surfaceArray[x, y] = (2.0 / N) * tsum;
                }
            }
        }
        /// <summary>
        /// Surface.height() is an API function to access the height as needed (of the surface array)
        /// </summary>
        /// <returns></returns>
        public int height()
        {
            return this.datasetHeight;
        }
        /// <summary>
        /// Surface.width() is an API function to access the width as needed (of the surface array)
        /// </summary>
        /// <returns></returns>
        public int width()
        {
            return this.datasetWidth;
        }
        /// <summary>
        /// Surface.depth() is a member function to calculate the depth as needed (of the max value - min value in the surface array)
        /// </summary>
        /// <returns></returns>
        public double depth()
        {
            // This reflects the last recalculation of min and max, not the current array contents.
            return this.datasetMaxvalue - datasetMinvalue;
        }
        /// <summary>
        /// Surface.getBitmap() returns the Bitmap made from the surface array.
        /// </summary>
        /// <returns></returns>
        public Bitmap getBitmap()
        {
            return this.surfaceBitmap;
        }

        /// <summary>
        /// Surface.getInfo returns a string describing the loaded dataset for info'ing
        /// </summary>
        /// <returns></returns>
        public string getInfo()
        {
            string infostring = "";
            infostring += "Width:  " + datasetWidth + "\n";
            infostring += "Height: " + datasetHeight + "\n\n";

            infostring += "Depth: " + (datasetMaxvalue - datasetMinvalue) + "\n\n";

            infostring += "Minimum Value: " + datasetMinvalue + "\n";
            infostring += "Maximum Value: " + datasetMaxvalue + "\n\n";

            return infostring;
        }
        /// <summary>
        /// Surface.recalculateWidthHeightDepth() recalculates the minimum and maximum values of the surface array.
        /// </summary>
        public void recalculateWidthHeightDepth()
        {
            int i, j;

            // Starting both at 0 means a surface with only positive values reports a minimum of 0.
            double min = 0;
            double max = 0;

            for (j = 0; j < datasetHeight; j++)
            {
                for (i = 0; i < datasetWidth; i++)
                {
                    if (this.surfaceArray[i, j] < min)
                        min = this.surfaceArray[i, j];
                    if (this.surfaceArray[i, j] > max)
                        max = this.surfaceArray[i, j];
                }
            }

            this.datasetMinvalue = min;
            this.datasetMaxvalue = max;

        }

        /// <summary>
        /// Surface.generateSurfaceArrayScaled normalizes the surfaceArray to the scaled array between 0 and 1
        /// This is optimal when converting to OpenGL-known bitmaps.
        /// </summary>
        private void recalculateSurfaceArrayScaled()
        {
            int i, j;

            // min and max start at 0 rather than at the first sample, so 0 is always inside the
            // range. For heights 50..200 the scaling runs from 0, and 50 maps to 0.25, not 0.
            double min = 0;
            double max = 0;

            for (j = 0; j < datasetHeight; j++)
            {
                for (i = 0; i < datasetWidth; i++)
                {
                    if (this.surfaceArray[i, j] < min)
                        min = this.surfaceArray[i, j];
                    if (this.surfaceArray[i, j] > max)
                        max = this.surfaceArray[i, j];
                }
            }

            double range = max - min;

            // This also refreshes the values shown by depth() and getInfo(), the same way
            // recalculateWidthHeightDepth does.
            this.datasetMinvalue = min;
            this.datasetMaxvalue = max;

            for (j = 0; j < datasetHeight; j++)
            {
                for (i = 0; i < datasetWidth; i++)
                {
                    // A flat surface has no range, and all its scaled heights are 0.
                    this.surfaceArrayScaled[i, j] = (range == 0) ? 0 : (this.surfaceArray[i, j] - min) / range;
                }
            }
        }
        /// <summary>
        /// Surface.recalculateBitmapFromSurfaceArray() looks to make the image bitmap out of our current surfaceArray.
        /// </summary>
        public void recalculateBitmapFromSurfaceArray()
        {
            recalculateSurfaceArrayScaled();
            int x;
            int y;

            for (y = 0; y < datasetHeight; y++)
            {
                for (x = 0; x < datasetWidth; x++)
                {
                    // Three-argument FromArgb is (red, green, blue) with alpha 255. Red 76 is
                    // about 0.3 * 255, the same as the 0.3 red in the vertex colours. Green peaks
                    // at 255 / 1.2 = 212.5, truncated to 212. Blue is always 0.
                    Color c = Color.FromArgb(76, (int)((surfaceArrayScaled[x, y] * 255) / 1.2), 0);
                    surfaceBitmap.SetPixel(x, y, c);
                }
            }
        }


        /// <summary>
        /// Surface.loadSurfaceFromImageFile
        /// </summary>
        /// <param name="inputfile"></param>
        private void loadSurfaceFromImageFile(string inputfile)
        {
            /* inputfile contains a valid image file */
            Bitmap bitmap = new Bitmap(inputfile);
            this.datasetWidth = bitmap.Width;
            this.datasetHeight = bitmap.Height;

            this.surfaceBitmap = new Bitmap(bitmap.Width, bitmap.Height);
            this.surfaceArray = new double[datasetWidth, datasetHeight];
            this.surfaceArrayScaled = new double[datasetWidth, datasetHeight]; //auto-scaled as needed
            this.surfaceFrequencyArray = new double[datasetWidth, datasetHeight];

            int x;
            int y;

            for (y = 0; y < datasetHeight; y++)
            {
                for (x = 0; x < datasetWidth; x++)
                {
                    // get one pixel color
                    Color c = bitmap.GetPixel(x, y);
                    // Height is the mean of the three channels, 0..255. A pixel (30, 60, 90) gives
                    // 60. Alpha is ignored.
                    this.surfaceArray[x, y] = (c.R + c.G + c.B) / 3.0;
                }
            }
            // Releases the file and the bitmap's memory.
            bitmap.Dispose();
        }

        /// <summary>
        /// Surface.loadSurface
        /// </summary>
        /// <param name="inputfile"></param>
        private void loadSurfaceFromSDSFile(string inputfile)
        {

            string s;
            int line_counter = 0;

            StreamReader sr = new StreamReader(inputfile);

            string[] sarr = null;

            while ((s = sr.ReadLine()) != null)
            {
                // The first pass only counts lines. The width is taken from the last line's value
                // count, so every line must hold that many values. Runs of spaces separate as one.
                sarr = s.Trim().Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                line_counter++;
            }
            sr.Close();

            this.datasetHeight = line_counter;
            // The file must hold at least one line, or sarr is still null here.
            this.datasetWidth = sarr.Length;
            //load the surface array from the file
            line_counter = 0;

            sr = new StreamReader(inputfile);

            this.surfaceBitmap = new Bitmap(datasetWidth, datasetHeight);
            this.surfaceArray = new double[datasetWidth, datasetHeight];
            this.surfaceArrayScaled = new double[datasetWidth, datasetHeight]; //auto-scaled as needed
            this.surfaceFrequencyArray = new double[datasetWidth, datasetHeight];


            try
            {
                while ((s = sr.ReadLine()) != null)
                {
                    sarr = s.Trim().Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    //for every column in the current line, start adding to surface_array[column, line]
                    int ptr;
                    for (ptr = 0; ptr < sarr.Length; ptr++)
                    {
                        // The file's numbers use a point for decimals, whatever the user's locale.
                        // Columns of the file become x and lines become y, matching the [x, y] layout
                        // used for images.
                        this.surfaceArray[ptr, line_counter] = Convert.ToDouble(sarr[ptr], CultureInfo.InvariantCulture);
                    }
                    line_counter++;
                }
            }
            finally
            {
                sr.Close();
            }
        }
    }
}
