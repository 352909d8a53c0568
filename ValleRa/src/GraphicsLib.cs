/*
 * Keeps a software frame buffer for a PictureBox: pixels, rectangles, Bresenham lines,
 * Gaussian-blended circles, lines and arrows, and flood fills are written straight into ByteArray,
 * and LoadBaseImage copies that array into the 32-bit bitmap shown in the box. LoadBaseImage also
 * creates grph, through which DrawLine, DrawCircle and DrawText render with GDI+ on top of the
 * same bitmap, so those calls come after the copy and are overwritten by the next one. ScreenMin
 * and ScreenMax, set by SetGraphRegion, bound clipping, outside fills and flood fills. Region
 * marks border pixels that FloodFill stops at, and KeepOut marks reserved rectangles. Init, run by
 * the constructor, must precede any drawing, and calling it again reallocates every buffer at the
 * box's current size.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Text;
using Microsoft.VisualBasic;
using ValleRa;
namespace ValleRa
{
    //Orthogonal SCREEN, for efficient horizontal lines
    public class GraphicsLib      
{
    /// <summary>
    /// Corners of the drawing window in pixel coordinates, set only by SetGraphRegion; ClipLine,
    /// IsInside, FillOutsideCircle, DrawBaseLine and FloodFill read them, so set them before those
    /// calls.
    /// </summary>
    public MathLib.Vect2 ScreenMin ;
    public MathLib.Vect2 ScreenMax ;
    private PictureBox PB;
    private int DrawCounter=0;
    /// <summary>
    /// Picture size in pixels, taken from the PictureBox by Init.
    /// </summary>
    public int picW;
    public int picH;
    /// <summary>
    /// Pixel bytes for the whole picture, 4 per pixel at 4*(row*picW+column) in B,G,R order; the
    /// fourth byte of each pixel is not written by any method here. LoadBaseImage copies the array
    /// into videobuffer unchanged.
    /// </summary>
    public byte[] ByteArray;
    public int NumBytes;
    /// <summary>
    /// Bitmap that the PictureBox shows and that grph draws into; DrawText and GetPix read it back
    /// with GetPixel.
    /// </summary>
    private Bitmap videobuffer;
    private Bitmap SaveBMP;
    public Graphics grph;
    bool HaveBuffer = false;
    /// <summary>
    /// Reserved-area mask written by AddKeepOut and tested by IsKeepOut; like Region it is 101
    /// cells larger than the picture in each dimension.
    /// </summary>
    public bool[,] KeepOut;
    /// <summary>
    /// Border and visited mask: nonzero cells stop FloodFill, which also sets every pixel it paints
    /// to 1. Drawing calls with AddToRegion set mark their pixels here so they act as borders.
    /// </summary>
    public int[,] Region;
    /// <summary>
    /// Level is the current FloodFill recursion depth and MaxLevel the deepest reached since Init.
    /// </summary>
    public int MaxLevel;
    public int Level;
    /// <summary>
    /// Blend weight and colour FloodFill mixes into each filled pixel: new = FloodFillAlfa*fill +
    /// (1-FloodFillAlfa)*old.
    /// </summary>
    public double FloodFillAlfa;
    public Byte Rff;
    public Byte Gff;
    public Byte Bff;
    public bool HaveSavedImage=false;

        public GraphicsLib(PictureBox pic)
        {
            PB = pic;
            Init();
        }

        /// <summary>
        /// Reads the PictureBox's current size and rebuilds every buffer for it; on a repeat call
        /// the old bitmap is disposed first. The new arrays start zeroed, so Region and KeepOut are
        /// cleared, and the fill colour returns to mid grey at half weight.
        /// </summary>
        public void Init()
        {
            picW = PB.Width ;
            picH = PB.Height ;

            if (HaveBuffer)
            {
                videobuffer.Dispose();
                ByteArray = new Byte[1];
            }

            // Format32bppRgb has 4 bytes per pixel, which is the layout ByteArray and the index
            // formula 4*(J*picW+I) assume.
            videobuffer = new Bitmap(picW, picH, PixelFormat.Format32bppRgb);
            // Total length of the buffer; for example 640 by 480 pixels gives 1,228,800 bytes.
            NumBytes = videobuffer.Width * videobuffer.Height * 4;
            ByteArray = new Byte[NumBytes - 1 + 1];
            // The extra cells leave room for indices up to picW+100 and picH+100.
            Region = new int[picW+100+1,picH+100+1];
            KeepOut = new bool[picW + 100+1, picH + 100+ 1];
            HaveBuffer = true;
            HaveSavedImage = false;
            Rff = 150;
            Gff = 150;
            Bff = 150;
            FloodFillAlfa = 0.5;
            MaxLevel = 0;
        }

        /// <summary>
        /// Alfa is the weight of the fill colour (1 paints it solid, 0 leaves pixels unchanged);
        /// Color is an integer colour unpacked by MathLib.GetColor into the three fill bytes.
        /// </summary>
        public void SetFloodFillColor(double Alfa, int Color)
        {
            FloodFillAlfa = Alfa;
            MathLib.GetColor(Color, ref Rff, ref Gff, ref Bff);
        }

        /// <summary>
        /// Stores the window as given, without ordering it or clamping it to the picture; the clip
        /// and fill methods treat both bounds as inclusive.
        /// </summary>
        public void SetGraphRegion(double Imin, double Jmin, double Imax, double Jmax)
        {
            ScreenMin.X = Imin;
            ScreenMin.Y = Jmin;
            
            ScreenMax.X =Imax ;
            ScreenMax.Y =Jmax ;
        }

        /// <summary>
        /// Locks the bitmap, copies all NumBytes bytes of ByteArray over its pixels and shows it in
        /// the PictureBox, so anything drawn earlier through grph is overwritten. A new grph is
        /// then created on the image, which is why GDI+ drawing has to come after this call.
        /// </summary>
        public void LoadBaseImage()
        {
            IntPtr pnt;
            BitmapData bmpdata;
            Rectangle rect = new Rectangle(0, 0, videobuffer.Width, videobuffer.Height);
            bmpdata = videobuffer.LockBits(rect, ImageLockMode.ReadWrite, videobuffer.PixelFormat);
            pnt = bmpdata.Scan0;
            Marshal.Copy(ByteArray, 0, pnt, NumBytes);
            // UnlockBits has to follow the copy before the bitmap can be shown or drawn on.
            videobuffer.UnlockBits(bmpdata);
            PB.Image = (Image)videobuffer;
            grph = Graphics.FromImage(PB.Image);
        }

        /// <summary>
        /// Reassigns the bitmap to the PictureBox without copying ByteArray, leaving GDI+ drawing
        /// on it intact.
        /// </summary>
        public void ForceRedraw( )
        {
            PB.Image = (Image)videobuffer;
        }

        /// <summary>
        /// Paints the inclusive rectangle I0..I1 by J0..J1 into ByteArray; if I0 &gt; I1 or J0 &gt;
        /// J1 nothing is drawn. Pixels off the buffer are skipped one by one, so a partly visible
        /// rectangle is cut to the picture.
        /// </summary>
        public void DrawBaseRect(int I0,int J0,int I1,int J1,byte R,byte G,byte B,bool AddToRegion=false)
        {
            int I;
            int J;
            int index;
            for (I=I0;I<=I1;I++)
            {
                for (J=J0;J<=J1;J++)
                {
                    index = 4 * (J * picW + I);
                    // The column test is needed besides the index test: with picW = 100, I = 105
                    // and J = 2 give index 4*305, which lies inside the array but is pixel (5,3)
                    // on the next row. A negative J gives a negative index and is skipped.
                    if (I >= 0 & I < picW & index>=0 & index < NumBytes )
                    {
                        // Region is written only where the pixel itself is inside the buffer.
                        if (AddToRegion) Region[I,J] =1;
                        ByteArray[index + 0] = B;
                        ByteArray[index + 1] = G;
                        ByteArray[index + 2] = R;
                    }
                }
            }
           
        }
        /// <summary>
        /// Same as the byte overload, with the colour given as one integer and split by
        /// MathLib.GetColor.
        /// </summary>
        public void DrawBaseRect(int I0,int J0, int I1, int J1, int Color, bool AddToRegion = false)
        {
            int I;
            int J;
            int index;
            byte R = 0; 
            byte G = 0;
            byte B = 0;
            MathLib.GetColor(Color, ref R, ref G, ref B);
            for (I = I0; I <= I1; I++)
            {
                for (J = J0; J <= J1; J++)
                {
                    index = 4 * (J * picW + I);
                    if (I >= 0 & I < picW & index >= 0 & index < NumBytes)
                    {                        
                        if (AddToRegion) Region[I,J]=1;
                        ByteArray[index + 0] = B;
                        ByteArray[index + 1] = G;
                        ByteArray[index + 2] = R;
                    }
                }
            }

        }
        /// <summary>
        /// Paints every pixel of the ScreenMin..ScreenMax window that lies outside the circle,
        /// column by column. For a column crossing the circle, rows from the window's lowest J down
        /// to the circle edge J0 and from the other edge J1 to the window's highest J are painted,
        /// both edges included; all other columns are painted whole.
        /// </summary>
        public void FillOutsideCircle(double Icen,double Jcen,double Radius,byte R,byte G,byte B, bool AddToRegion = false)
        {
            int I;
            int J;
            int J0;
            int J1;
            double R2 = Math.Pow(Radius, 2);
            double dR2;
            double DJ;
            int index;

            for (I=(int)Math.Round(ScreenMin.X);I<= (int)Math.Round(ScreenMax.X);I++)
            {
                dR2 = Math.Pow(I - Icen, 2);
                // Example: Icen = 50, Jcen = 40, Radius = 10, I = 56 gives dR2 = 36 < 100, DJ = 8,
                // J0 = 32, J1 = 48, so rows 33 to 47 keep their colour. At I = 60, dR2 equals R2,
                // so the whole column is painted.
                if (dR2 < R2)
                {
                    DJ = Math.Sqrt(R2 - dR2);
                    J0 = (int)Math.Round(Jcen - DJ);
                    J1 = (int)Math.Round(Jcen + DJ);
                    for (J=(int)Math.Round(ScreenMin.Y);J<=J0;J++)
                    {
                        index = 4 * (J * picW + I);

                        if (index >= 0 & index < NumBytes)
                        {
                            if (AddToRegion) Region[I, J] = 1;
                            ByteArray[index + 0] = B;
                            ByteArray[index + 1] = G;
                            ByteArray[index + 2] = R;
                        }


                    }
                    for (J=J1;J<=(int)Math.Round(ScreenMax.Y);J++)
                    {
                        index = 4 * (J * picW + I);
                        if (index >= 0 & index < NumBytes)
                        {
                            if (AddToRegion) Region[I, J] = 1;
                            ByteArray[index + 0] = B;
                            ByteArray[index + 1] = G;
                            ByteArray[index + 2] = R;
                        }
                    }
                }
                else
                {
                    for (J=(int)Math.Round(ScreenMin.Y);J<=(int)Math.Round(ScreenMax.Y);J++)
                    {
                        index = 4 * (J * picW + I);

                        if (index >= 0 & index < NumBytes)
                        {
                            if (AddToRegion) Region[I, J] = 1;
                            ByteArray[index + 0] = B;
                            ByteArray[index + 1] = G;
                            ByteArray[index + 2] = R;
                        }

                    }
                }


            }
            
            
            
        }
        /// <summary>
        /// Writes one pixel if (I0,J0) is on the picture; off-picture coordinates are ignored, so
        /// callers need not clip.
        /// </summary>
        public void DrawBasePixel(int I0, int J0, byte R,byte G,byte B, bool AddToRegion=false)
        {
            int index;  
            if (I0 < 0 | J0 < 0 | I0 > picW - 1 | J0 > picH - 1) return;
            index = 4 * (J0 * picW + I0);
            if (index >= 0 & index < NumBytes)
            {
                if (AddToRegion) Region[I0,J0]=1;
                ByteArray[index + 0] = B;
                ByteArray[index + 1] = G;
                ByteArray[index + 2] = R;
            }
        }
        /// <summary>
        /// Same as the byte overload, reading the colour from an ImageLib.RGBType.
        /// </summary>
        public void DrawBasePixel(int I0,int J0,ImageLib.RGBType C,bool AddToRegion=false)
        {
            int index;
            if (I0 < 0 | J0 < 0 | I0 > picW - 1 | J0 > picH - 1) return;
            index = 4 * (J0 * picW + I0);
            if (index >= 0 & index < NumBytes)
            {
                if (AddToRegion) Region[I0, J0] = 1;
                ByteArray[index + 0] = C.B;
                ByteArray[index + 1] = C.G;
                ByteArray[index + 2] = C.R;
            }
        }
        /// <summary>
        /// Blends the colour into the existing pixel with weight Alfa, per channel and rounded.
        /// Example: B = 200, old 100, Alfa 0.25 gives 50 + 75 = 125. Alfa 1 overwrites, 0 leaves
        /// the pixel as it was. Region is not touched.
        /// </summary>
        public void DrawBasePixelAlfa(int I0, int J0, double Alfa, byte R, byte G, byte B)
        {
            int index;
            double X0, Y0, Z0;
            double DeltaA = 1 - Alfa;
            if (I0 < 0 | J0 < 0 | I0 > picW - 1 | J0 > picH - 1) return;
            index = 4 * (J0 * picW + I0);
            if (index >= 0 & index < NumBytes)
            {
                X0 = ByteArray[index + 0];
                Y0 = ByteArray[index + 1];
                Z0 = ByteArray[index + 2];
                ByteArray[index + 0] = (byte)Math.Round(B * Alfa + X0 * DeltaA);
                ByteArray[index + 1] = (byte)Math.Round(G * Alfa + Y0 * DeltaA);
                ByteArray[index + 2] = (byte)Math.Round(R * Alfa + Z0 * DeltaA);
            }
        }

        /// <summary>
        /// Reads the B, G, R bytes of one pixel; for coordinates off the picture it returns without
        /// assigning, so the caller's values come back unchanged.
        /// </summary>
        public void GetBasePixel(int I0, int J0, ref byte R, ref byte G, ref byte B)
        {

            int index;
            if (I0 < 0 | J0 < 0 | I0 > picW - 1 | J0 > picH - 1) return;
            index = 4 * (J0 * picW + I0);
            if (index >= 0 & index < NumBytes)
            {
                B = ByteArray[index + 0];
                G = ByteArray[index + 1];
                R = ByteArray[index + 2];             

            }

        }
    
        /// <summary>
        /// Draws with GDI+ on the shown bitmap, not into ByteArray, and does nothing until
        /// LoadBaseImage has created grph. With Clip set the segment is first cut to the window by
        /// ClipLine and skipped entirely if no part lies inside; coordinates are rounded to whole
        /// pixels.
        /// </summary>
        public void DrawLine(double I0,double J0,double I1,double J1,Color color,bool Clip=false,int Width=1)
        {
            if(Information.IsNothing(grph)) return;

            Pen myPen = new Pen(color, Width);
            if (Clip)
            {
                double X0 = I0;
                double Y0 = J0;
                double X1 = I1;
                double Y1 = J1;
                if (ClipLine(ref X0, ref Y0, ref X1, ref Y1))
                    grph.DrawLine(myPen, (int)Math.Round(X0), (int)Math.Round(Y0), (int)Math.Round(X1), (int)Math.Round(Y1));
            }
            else
            {
                grph.DrawLine(myPen, (int)Math.Round(I0), (int)Math.Round(J0), (int)Math.Round(I1), (int)Math.Round(J1));
            }
            myPen.Dispose();
        }
        /// <summary>
        /// Vect2 form of the line above, with the same clipping and rounding.
        /// </summary>
        public void DrawLine(MathLib.Vect2 S0, MathLib.Vect2 S1, Color color, bool Clip = false, int Width = 1)
        {

            if (Information.IsNothing(grph)) return;

            Pen myPen = new Pen(color, Width);
            if (Clip)
            {
                double X0 = S0.X;
                double Y0 = S0.Y;
                double X1 = S1.X;
                double Y1 = S1.Y;
                if (ClipLine(ref X0, ref Y0, ref X1, ref Y1))
                    grph.DrawLine(myPen, (int)Math.Round(X0), (int)Math.Round(Y0), (int)Math.Round(X1), (int)Math.Round(Y1));
            }
            else
            {
                grph.DrawLine(myPen, (int)Math.Round(S0.X), (int)Math.Round(S0.Y), (int)Math.Round(S1.X), (int)Math.Round(S1.Y));
            }
            myPen.Dispose();

        }

        /// <summary>
        /// Outlines a circle of radius R centred on (X,Y) through the square bounding box
        /// DrawEllipse expects. There is no check for grph here, so LoadBaseImage must have run
        /// first.
        /// </summary>
        public void DrawCircle(double X, double Y, double R, Color color,int Width=1)
        {

            Pen myPen = new Pen(color,Width);
            grph.DrawEllipse(myPen, (float)(X - R), (float)(Y - R), (float)(2 * R), (float)(2 * R));
        }
        /// <summary>
        /// Vect2 form of the circle above, with the same precondition.
        /// </summary>
        public void DrawCircle(MathLib.Vect2 Center, double R, Color color, int Width = 1)
        {

            Pen myPen = new Pen(color, Width);
            grph.DrawEllipse(myPen, (float)(Center.X - R), (float)(Center.Y - R), (float)(2 * R), (float)(2 * R));
        }
   


        /// <summary>
        /// Moves (X1,Y1) along the line from (X0,Y0) onto the window edge it lies beyond. The tests
        /// run in the order Y max, Y min, X max, X min, each using the original end points, so when
        /// the point is beyond both an X and a Y edge the X-edge result, computed last, is kept. A
        /// zero run in the needed direction leaves the other coordinate unchanged.
        /// </summary>
        private void FindIntersection(double X0,double Y0,ref double X1,ref double Y1)
        {
            double X=X1;
            double Y=Y1;
            if (Y1 > ScreenMax.Y)
            {
                Y = ScreenMax.Y;
                if(Y1-Y0 != 0) X = X0 + (X1 - X0) * (Y - Y0) / (Y1 - Y0);
            }
            if (Y1 < ScreenMin.Y)
            {
                Y = ScreenMin.Y;
                if(Y1-Y0 != 0) X = X0 + (X1 - X0) * (Y - Y0) / (Y1 - Y0);
            }
            if (X1 > ScreenMax.X)
            {
                X = ScreenMax.X;
                if (X1 - X0 != 0) Y = Y0 + (Y1 - Y0) * (X - X0) / (X1 - X0);

            }
            if (X1 < ScreenMin.X)
            {
                X = ScreenMin.X;
                if (X1 - X0 != 0) Y = Y0 + (Y1 - Y0) * (X - X0) / (X1 - X0);

            }
            X1 = X;
            Y1 = Y;


        }
        
        /// <summary>
        /// Inclusive window test with half a pixel of slack, so a point that rounds onto an edge
        /// pixel still counts as inside; the Vect2 overload below has no slack.
        /// </summary>
        public bool IsInside(double X,double Y)
        {
            bool RetVal=true;
            if (X < ScreenMin.X-0.5 || X > ScreenMax.X+0.5 ||
            Y < ScreenMin.Y-0.5 || Y > ScreenMax.Y+0.5) RetVal = false;
            return RetVal;
        }
        public bool IsInside(MathLib.Vect2 ScreenPos)
        {
            bool RetVal;
            double X=ScreenPos.X;
            double Y=ScreenPos.Y;
            RetVal=true;
            if(
            X < ScreenMin.X || X > ScreenMax.X ||
            Y < ScreenMin.Y || Y > ScreenMax.Y ) RetVal=false;
            return RetVal;
        }
        /// <summary>
        /// Cuts the segment to the window one edge at a time (X min, X max, Y min, Y max), moving
        /// an outside end point along the line onto the edge, and returns false as soon as both
        /// ends lie beyond the same edge. The end points are changed in place. dX and dY are taken
        /// once from the original points, which stays valid because each cut keeps both points on
        /// the same line.
        /// </summary>
        public bool ClipLine(ref double X0,ref double Y0,ref double X1,ref double Y1)
        {
            bool ins0,ins1;
            double XMIN,XMAX,YMIN,YMAX;
            double dX, dY;
            dX = X1 - X0;
            dY = Y1 - Y0;
            XMIN = ScreenMin.X ;
            XMAX = ScreenMax.X ;
            YMIN = ScreenMin.Y ;
            YMAX = ScreenMax.Y;
            // A zero-length segment is a single point and is kept only if it lies inside.
            if (dX == 0 & dY == 0)
            {
                if (X0 >= XMIN & X0 <= XMAX & Y0 >= YMIN & Y0 <= YMAX)
                    return true;
                else
                {
                    return false;
                }
            }
 
            // Division by dX in this stage is reached only when the ends lie on opposite sides of
            // the edge, so dX is not zero; the Y stages rely on dY the same way.
            ins0 = X0 >= XMIN;
            ins1 = X1 >= XMIN;
            if(!ins0 && !ins1) return false;
            if(ins0 && !ins1)
            {
                X1=XMIN;
                // Example: XMIN = 0 and the segment (10,15) to (-10,5) give dY/dX = 0.5, so the
                // second end becomes (0, 15 + 0.5*(0-10)) = (0,10).
                Y1=Y0 + dY/dX*(X1-X0);
            }
            if(ins1 && !ins0)
            {
                X0=XMIN;
                Y0=Y1+dY/dX*(X0-X1);
            }

            ins0 = X0 <= XMAX;
            ins1 = X1 <= XMAX;
            if (!ins0 && !ins1) return false;
            if (ins0 && !ins1)
            {
                X1 = XMAX;
                Y1 = Y0 + dY / dX * (X1 - X0);
            }
            if (ins1 && !ins0)
            {
                X0 = XMAX;
                Y0 = Y1 + dY / dX * (X0 - X1);
            }

            ins0 = Y0 >= YMIN;
            ins1 = Y1 >= YMIN;
            if (!ins0 && !ins1) return false;
            if (ins0 && !ins1)
            {
                Y1 = YMIN;
                X1 = X0 + dX / dY * (Y1 - Y0);
            }
            if (ins1 && !ins0)
            {
                Y0 = YMIN;
                X0 = X1 + dX / dY * (Y0 - Y1);
            }

            ins0 = Y0 <= YMAX;
            ins1 = Y1 <= YMAX;
            if (!ins0 && !ins1) return false;
            if (ins0 && !ins1)
            {
                Y1 = YMAX;
                X1 = X0 + dX / dY * (Y1 - Y0);
            }
            if (ins1 && !ins0)
            {
                Y0 = YMAX;
                X0 = X1 + dX / dY * (Y0 - Y1);
            }

            return true;

       }
        /// <summary>
        /// Vect2 wrapper: the points are written back even when the result is false, in which case
        /// they may already be partly moved.
        /// </summary>
        public bool ClipLine(ref MathLib.Vect2 Screen0,ref MathLib.Vect2 Screen1)
        {
            bool RetVal;
            double X0=Screen0.X;
            double Y0=Screen0.Y;
            double X1=Screen1.X;
            double Y1=Screen1.Y;
            RetVal=ClipLine(ref X0,ref Y0,ref X1,ref Y1);
            Screen0.X=X0;
            Screen0.Y=Y0;
            Screen1.X=X1;
            Screen1.Y=Y1;
            return RetVal;


        }
        /// <summary>
        /// Draws S with GDI+ in Arial at Size points, rotated by Angle degrees about (X,Y), and
        /// returns X plus the text width as a boxed double. Justification shifts the anchor before
        /// drawing: Hjustify 0 centres and 1 right-aligns, Vjustify 0 centres and 1 puts the bottom
        /// at Y, and other values leave the top-left at (X,Y). Because the rotation is about (X,Y),
        /// these shifts turn with the text.
        /// </summary>
        public object DrawText(string S,double X,double Y,Color Col,int Hjustify=-1,int Vjustify=-1,
           double Angle=0, float Size=8,bool Clip=false,bool Italic=false)
        {
           //Hjustify is -1, 0, or 1, to justify left,center, or right
            bool Flag=false;
            Matrix mtx ;
            mtx = new Matrix();
            // Any earlier transform is dropped so the rotation starts from identity.
            grph.ResetTransform();
            mtx.RotateAt((float)Angle, new PointF((float)X, (float)Y));
            grph.Transform =mtx;                
            SolidBrush br = new SolidBrush(Col);                
            int intX = (int)Math.Round(X);
            int intY = (int)Math.Round(Y);
            Font ft = new Font("Arial", (float)Size, FontStyle.Regular, GraphicsUnit.Point, 0);
            if (Italic) ft= new Font("Arial", (float)Size, FontStyle.Italic, GraphicsUnit.Point, 0);           
            // w and h are the text's unrotated size, rounded to whole pixels.
            SizeF siz = grph.MeasureString(S, ft);
            int w = (int)Math.Round((double)siz.Width);
            int h = (int)Math.Round((double)siz.Height);
            int X0;
            int X1;
            int Y0;
            int Y1;
           Pen pn = new Pen(Color.Red);
            if (Hjustify == 0) intX = (int)Math.Round(intX - w / 2.0);
            if (Hjustify == 1) intX = intX - w;
            if (Vjustify == 0) intY = (int)Math.Round(intY - h / 2.0);
            if (Vjustify == 1) intY = intY - h;
            X0 = intX;
            X1= intX+w;
            Y0=intY;
            Y1= intY+h;
            // For text turned by exactly -90 or 90 degrees the test box is replaced by a narrow
            // strip at the left or right edge of the picture, w pixels long and centred on Y.
            if(Angle==-90)
            {
                X0=1;
                X1=16;
                Y0=(int)Math.Round(intY-w/2.0);
                Y1=(int)Math.Round(intY+w/2.0);
            }
            if(Angle==90)
            {
                X0=picW-16;
                X1=picW-2;
                Y0=(int)Math.Round(intY-w/2.0);
                Y1=(int)Math.Round(intY+w/2.0);
            }
            // With Clip set the text is skipped if any pixel of its box lies off the picture or
            // already has exactly the text colour, such as earlier text in that colour, so text
            // does not go over existing marks in its own colour. The break only ends the inner
            // loop; Flag stays set.
            if (Clip)
            {
                Color C;
                for (int I = X0; I <= X1; I++)
                {
                    for (int J = Y0; J <= Y1; J++)
                    {
                        if (I < 0 || I > picW - 1 || J < 0 || J > picH - 1) { Flag = true; break; }
                        C = videobuffer.GetPixel(I,J);
                        if (C.ToArgb()==Col.ToArgb()) Flag = true;
                    }
                }
            }
            if(!Flag) grph.DrawString(S, ft, br, (float)intX, (float)intY);
            grph.ResetTransform();// in order to preserve preivous graphics
            br.Dispose();
            ft.Dispose();
            
            // The end position comes from the unjustified X, so with Hjustify 1 it is X + w even
            // though the text ends at X.
            return X + w;
        }
        /// <summary>
        /// Reads the shown bitmap, which holds both the copied ByteArray and any GDI+ drawing;
        /// coordinates are rounded, and GetPixel throws for ones outside the bitmap.
        /// </summary>
        public Color GetPix(double i,double j)
        {
            return videobuffer.GetPixel((int)Math.Round(i), (int)Math.Round(j));


        }
        /// <summary>
        /// Pixel size of the primary monitor, independent of any instance.
        /// </summary>
        public static MathLib.Vect2 ScreenResolution()
        {
            MathLib.Vect2 Res;
            Res.X = Screen.PrimaryScreen.Bounds.Width;
            Res.Y = Screen.PrimaryScreen.Bounds.Height;
            return Res;


        }
        /// <summary>
        /// Draws a one-pixel line straight into ByteArray: the segment is clipped to the window,
        /// its ends are rounded, and pixels are stepped with Bresenham's integer error term f =
        /// |dx| - |dy|, moving x, y or both each step until (x1,y1) is reached. If ClipLine finds
        /// no part inside, nothing is drawn. With AddToRegion the pixels become flood-fill borders.
        /// </summary>
        public void DrawBaseLine(MathLib.Vect2 S0,MathLib.Vect2 S1,int Color,bool AddToRegion=false)
        {
            byte R = 0;
            byte G = 0;
            byte B = 0;
            double X0=S0.X;
            double Y0=S0.Y;
            double X1=S1.X;
            double Y1=S1.Y;
            MathLib.GetColor(Color, ref R, ref G, ref B);
            double f, G_Slope, C_Slope, T;
            bool swapped = ClipLine(ref X0, ref Y0, ref X1, ref Y1);
            if (!swapped) return;

            int x0 = (int)Math.Round(X0);
            int y0 = (int)Math.Round(Y0);
            int x1 =(int)Math.Round(X1);
            int y1 =(int)Math.Round(Y1);
            C_Slope = Math.Abs(x1 - x0);
            G_Slope = Math.Abs(y1 - y0);

            int x = x0;
            int y = y0;
            int ystep;
            int xstep;
            if (x0 < x1)
                xstep = 1;
            else
                xstep = -1;
            if (y0 < y1)
                ystep = 1;
            else
                ystep = -1;

            f = C_Slope - G_Slope;

            while (true)
            {
                // Rounding the clipped ends can put a point up to half a pixel outside the window,
                // so each pixel is tested again.
                if(x>=ScreenMin.X && y>=ScreenMin.Y && x<=ScreenMax.X && y<=ScreenMax.Y)
                {
                    DrawBasePixel(x, y, R, G, B);
                    if (AddToRegion) Region[x, y] = 1;
                }

                if ((x == x1 && y == y1))
                {
                    break;
                }

                // Example from (0,0) to (4,2): C_Slope 4, G_Slope 2, f starts at 2, and the pixels
                // are (0,0), (1,0), (2,1), (3,1), (4,2); x steps whenever 2f > -2 and y whenever
                // 2f < 4.
                T = 2 * f;
                if (T > -(G_Slope))
                {
                    f -= G_Slope;
                    x = x + xstep;
                }
                if (T < C_Slope)
                {
                    f += C_Slope;
                    y = y + ystep;
                }
            }
        
    }
        /// <summary>
        /// Wraps the coordinates in Vect2 for the main overload.
        /// </summary>
        public void DrawBaseLine(double X0, double Y0, double X1, double Y1, int Color,bool AddToRegion=false)
        {
            MathLib.Vect2 S0;
            S0.X = X0;
            S0.Y = Y0;
            MathLib.Vect2 S1;
            S1.X = X1;
            S1.Y = Y1;
            DrawBaseLine(S0, S1, Color,AddToRegion);
        }
        /// <summary>
        /// Packs R, G, B into one integer with MathLib.MakeColorFromRGB, which the main overload
        /// splits again.
        /// </summary>
        public void DrawBaseLine(double X0, double Y0, double X1, double Y1, byte R, byte G, byte B, bool AddToRegion = false)
        {
            MathLib.Vect2 S0;
            S0.X = X0;
            S0.Y = Y0;
            MathLib.Vect2 S1;
            S1.X = X1;
            S1.Y = Y1;
            int Color = MathLib.MakeColorFromRGB(R, G, B);
            DrawBaseLine(S0, S1, Color, AddToRegion);
        }

        /// <summary>
        /// Fills the area containing (i,j) that is bounded by nonzero Region cells and the window,
        /// blending the fill colour into each pixel once. It fills the whole run of column i
        /// through row j in both directions, then recurses into the two neighbour columns from
        /// every row of that run that is still unfilled. Region has to hold the borders, e.g. drawn
        /// with AddToRegion; since filled pixels are set to 1, a second call on the same area does
        /// nothing until Init clears Region.
        /// </summary>
        public void FloodFill(int i,int j)
        {

            Int64 J;
            bool HaveBorder;
            int imin = (int)Math.Round(ScreenMin.X);
            int imax = (int)Math.Round(ScreenMax.X);
            int jmin = (int)Math.Round(ScreenMin.Y);
            int jmax = (int)Math.Round(ScreenMax.Y);

            // Level counts nesting depth and every return path lowers it again; beyond 10000
            // levels a call stops, leaving the rest of the area unfilled.
            Level += 1;
            if (Level > MaxLevel) MaxLevel = Level;

            if (i < imin | i > imax  | j < jmin  | j >jmax  )
            {
                Level -= 1;
                return;
            }
            if ( Level > 10000)
            {
                Level -= 1;
                return;
            }
            if (Region[i, j] != 0)
            {
                Level -= 1;
                return;
            }


            int index;



            J = j;
            HaveBorder = false;
            // Walks toward jmin from row j, painting and marking cells until a marked cell or the
            // window edge ends the run; the seed row itself is painted here, so the second walk
            // starts at j+1.
            while (HaveBorder == false && J >= jmin)
            {
                if (Region[i, (int)J] != 0)
                    HaveBorder = true;

                if (!HaveBorder)
                {
                    Region[i, (int)J] = 1;

                    index = (int)(4*(J * picW + i));
                    if (index >= 0 & index < NumBytes)
                    {
                        ByteArray[index + 0] = (byte)Math.Round(FloodFillAlfa * Bff + (1 - FloodFillAlfa) * ByteArray[index + 0]);
                        ByteArray[index + 1] = (byte)Math.Round(FloodFillAlfa * Gff + (1 - FloodFillAlfa) * ByteArray[index + 1]);
                        ByteArray[index + 2] = (byte)Math.Round(FloodFillAlfa * Rff + (1 - FloodFillAlfa) * ByteArray[index + 2]);
                    }
                }
                J -= 1;
            }
            // Example: seed row 50 with a border at row 45 paints rows 50 to 46 and leaves J at
            // 44, so ja = 46; reaching jmin instead leaves J at jmin-1 and ja = jmin.
            Int64 ja;
            // ja and jb are the first and last rows painted in this column. A loop that stopped at
            // a border has also stepped over the border row.
            ja = HaveBorder ? J + 2 : J + 1;
            J = j + 1;
            HaveBorder = false;
            while (HaveBorder == false && J <= jmax)
            {
                if (Region[i, (int)J] != 0) HaveBorder = true;

                if (!HaveBorder)
                {
                    Region[i, (int)J] = 1;
                    index = (int)(4*(J*picW + i));
                    if (index >=0 & index < NumBytes)
                    {
                        ByteArray[index + 0] = (byte)Math.Round(FloodFillAlfa * Bff + (1 - FloodFillAlfa) * ByteArray[index + 0]);
                        ByteArray[index + 1] = (byte)Math.Round(FloodFillAlfa * Gff + (1 - FloodFillAlfa) * ByteArray[index + 1]);
                        ByteArray[index + 2] = (byte)Math.Round(FloodFillAlfa * Rff + (1 - FloodFillAlfa) * ByteArray[index + 2]);
                    }

                }
                J += 1; ;
            }

            // Same rule at the other end: a border at row 60 leaves J at 61 and jb = 59; reaching
            // jmax leaves J at jmax+1 and jb = jmax.
            Int64 jb = HaveBorder ? J - 2 : J - 1;
            if (i > imin)
            {
                // Every row from ja to jb is used as a seed for the neighbouring column.
                for (J = ja; J <= jb; J++)
                {
                    // Rows already filled or marked are skipped, and each recursive call fills
                    // that row's whole run, so later rows of the same run then find Region set and
                    // are skipped too.
                    if (Region[i - 1, (int)J] == 0)
                        FloodFill((i - 1), (int)J);
                }
            }
            if (i < imax)
            {
                for (J = ja; J <= jb; J++)
                {
                    if (Region[i + 1, (int)J] == 0)
                        FloodFill((i + 1), (int)J);
                }
            }
            Level -= 1;
        }

        /// <summary>
        /// Measures S in font F with grph, rounded to whole pixels; LoadBaseImage has to have run
        /// first.
        /// </summary>
        public void GetTextSize(string S,Font F,ref double Width,ref double Height)
        {
            SizeF siz = grph.MeasureString(S, F);
            Width = Math.Round((double)siz.Width);
            Height = Math.Round((double)siz.Height);
        }
        /// <summary>
        /// Marks the rounded rectangle X0..X1 by Y0..Y1, both ends inclusive, as reserved, clamped
        /// below to 0 and above to picW and picH.
        /// </summary>
        public void AddKeepOut(double X0,double Y0,double X1,double Y1)
        {
            X0=Math.Round(X0);
            Y0=Math.Round(Y0);
            X1=Math.Round(X1);
            Y1=Math.Round(Y1);
            for(int i=(int)Math.Round(Math.Max(0.0,X0));i<=(int)Math.Round(Math.Min(X1,(double)picW));i++)
            {
                for(int j=(int)Math.Round(Math.Max(0.0,Y0));j<=(int)Math.Round(Math.Min(Y1,(double)picH));j++)
                    KeepOut[i,j]=true;
            }

        }
        /// <summary>
        /// Returns true if any cell of the rounded, clamped rectangle was reserved by AddKeepOut;
        /// the break leaves only the inner loop, but the result stays true.
        /// </summary>
        public bool IsKeepOut(double X0,double Y0,double X1,double Y1)
        {
            X0=Math.Round(X0);
            Y0=Math.Round(Y0);
            X1=Math.Round(X1);
            Y1=Math.Round(Y1);
            bool RetVal=false;
            for(int i=(int)Math.Round(Math.Max(0.0,X0));
                    i<=(int)Math.Round(Math.Min(X1,(double)picW));i++)
            {
                for(int j=(int)Math.Round(Math.Max(0.0,Y0));j<=(int)Math.Round(Math.Min(Y1,(double)picH));j++)
                    if(KeepOut[i,j]) {RetVal=true;break;}
            }
            return RetVal;
        }

        /// <summary>
        /// Blends a ring of radius Radius around (X0,Y0) whose weight is a Gaussian of the distance
        /// from the ring, Amp = e^(-dr²/2σ²) with e taken as 2.71828. Only the box reaching
        /// Radius+2.5 pixels from the centre, clamped to the picture, is visited, so pixels more
        /// than about 2.5 beyond the ring are never touched. Example with Sigma 1: dr 0 gives
        /// weight 1, dr 1 about 0.61, dr 2 about 0.14.
        /// </summary>
        public void DrawCircleAntiAlias(double X0,double Y0,double Radius,double Sigma,byte R, byte G,byte B)
        {
            long Imin=(long)Math.Round(Math.Max(0,Math.Round(X0-(Radius+2.5))));
            long Jmin=(long)Math.Round(Math.Max(0,Math.Round(Y0-(Radius+2.5))));
            long Imax=(long)Math.Round(Math.Min((double)picW-1.0,Math.Round(X0+2.5+Radius)));
            long Jmax=(long)Math.Round(Math.Min((double)picH-1.0,Math.Round(Y0+2.5+Radius)));
            long I; 
            long J;
            double r;
            double dr;
            double Amp;

            for (I=Imin;I<=Imax;I++)
            { 
                for (J=Jmin;J<=Jmax;J++)
                {
                    r=Math.Sqrt(Math.Pow(I-X0,2.0)+Math.Pow(J-Y0,2.0));
                    dr=r-Radius;
                    Amp=Math.Pow(2.71828,-Math.Pow(dr,2.0)/(2*Math.Pow(Sigma,2.0)));
                    DrawBasePixelAlfa((int)I,(int)J,Amp,R,G,B);
                }
            }
        }
        /// <summary>
        /// Blends a segment into ByteArray with a Gaussian falloff from the segment, so its edges
        /// fade over a few pixels. Vert is true when the X run is longer, and the outer loop then
        /// steps along X, scanning rows within 4 Sigma of the line's Y; otherwise the roles swap.
        /// The outer range extends 4 Sigma past the ends and DistanceToLine measures to the nearest
        /// point of the segment, so the ends get round caps. A zero-length segment draws nothing.
        /// </summary>
        public void DrawLineAntiAlias(double X0,double Y0,double X1,double Y1,
        double Sigma,byte R, byte G,byte B)
        {
            double dX;
            double dY;
            dX=X1-X0;
            dY=Y1-Y0;
            if(dX==0 && dY==0) return;
            bool Vert = Math.Abs(dX) > Math.Abs(dY);
            double X;
            double Y;
            double Xmin;
            double Xmax;
            double Ymin;
            double Ymax;
            double r;
            double Ampl;
            if(Vert)
            {
                Xmin=X0;
                Xmax=X1;
                if(Xmin>Xmax)
                {
                    Xmin=X1;
                    Xmax=X0;
                }
                Xmin=Math.Round(Xmin-4*Sigma);
                Xmax=Math.Round(Xmax+4*Sigma);
                if(Xmin<0) Xmin=0;
                if(Xmax>picW-1) Xmax=picW-1;
                for(X=Xmin;X<=Xmax;X++)
                {
                    // dX is not zero here because its magnitude exceeds that of dY. Y is the
                    // line's height at this column, extended past the ends, and is then reused as
                    // the row loop variable.
                    Y=Y0+(X-X0)*dY/dX;
                    Ymin=Math.Round(Y-4*Sigma);
                    Ymax=Math.Round(Y+4*Sigma);
                    if(Ymin<0) Ymin=0;
                    if(Ymax>picH-1) Ymax=picH-1;
                    for(Y=Ymin;Y<=Ymax;Y++)
                    {
                        r=DistanceToLine(X0,Y0,X1,Y1,X,Y);                        
                        Ampl=Math.Pow(2.71828,-Math.Pow(r,2.0)/(2.0*Math.Pow(Sigma,2.0)));
                        // The colour arguments go in as R,G,B, the order DrawBasePixelAlfa takes.
                        DrawBasePixelAlfa((int)Math.Round(X),
                                (int)Math.Round(Y),Ampl,R,G,B);
                    }
                }
            }
            else
            {
                Ymin=Y0;
                Ymax=Y1;
                if(Ymin>Ymax)
                {
                    Ymin=Y1;
                    Ymax=Y0;
                }
                Ymin=Math.Round(Ymin-4*Sigma);
                Ymax=Math.Round(Ymax+4*Sigma);
                if(Ymin<0) Ymin=0;
                if(Ymax>picH-1) Ymax=picH-1;
                for(Y=Ymin;Y<=Ymax;Y++)
                {
                    // dY is not zero here: the early return rules out both runs being zero, and
                    // this branch has |dY| >= |dX|.
                    X=X0+(Y-Y0)*dX/dY;
                    Xmin=Math.Round(X-4*Sigma);
                    Xmax=Math.Round(X+4*Sigma);
                    if(Xmin<0) Xmin=0;
                    if(Xmax>picW-1) Xmax=picW-1;
                    for(X=Xmin;X<=Xmax;X++)
                    {
                        r=DistanceToLine(X0,Y0,X1,Y1,X,Y);                        
                        Ampl=Math.Pow(2.71828,-Math.Pow(r,2.0)/(2.0*Math.Pow(Sigma,2.0)));
                        DrawBasePixelAlfa((int)Math.Round(X),
                                (int)Math.Round(Y),Ampl,R,G,B);
                    }
                }
            }
        

        }   
        /// <summary>
        /// Distance from (X,Y) to the segment, not the infinite line: lam is the projection
        /// parameter along the segment, clamped to 0..1 so points beyond an end measure to that
        /// end. Example for (0,0)-(10,0): point (4,3) gives lam 0.4 and distance 3; point (15,3)
        /// gives lam 1.5, clamped to 1, and distance sqrt(34), about 5.83. A zero-length segment
        /// returns 0.
        /// </summary>
        public double DistanceToLine(double X0,double Y0,
                double X1,double Y1,double X,double Y)
        {
                
                double retval;
                double Xp;
                double Yp;
                double dX=X1-X0;
                double dY=Y1-Y0;
                double den=Math.Pow(dX,2.0)+Math.Pow(dY,2.0);
                retval=0;
                if(den>0)
                {
                    double lam;
                    lam=dX*(X-X0)+dY*(Y-Y0);
                    lam/=den;
                    if(lam<0) lam=0;
                    if(lam>1) lam=1;
                    Xp=X0+lam*dX;
                    Yp=Y0+lam*dY;
                    retval=Math.Sqrt(Math.Pow(Xp-X,2.0)+Math.Pow(Yp-Y,2.0));
                }
                return retval;

        }
            
         /// <summary>
         /// Draws an antialiased shaft from (X0,Y0) to the tip (X1,Y1) and two barbs back from the
         /// tip. dXs,dYs is the shaft turned 90 degrees, so each barb ends three quarters along the
         /// shaft, offset sideways by Rnorm/3.5 = 1/14 of the shaft length. Example: a shaft from
         /// (0,0) to (100,0) gets barbs to (75,7.14) and (75,-7.14). The colour arguments are
         /// rounded into bytes.
         /// </summary>
         public void DrawArrow(double X0,double Y0,double X1,double Y1,double Sigma,
                   double R,double G,double B)
        {
            double Xs;
            double Ys;
            double Rnorm=1.0/4.0;
            double dX=X1-X0;
            double dY=Y1-Y0;
            double dXs=-dY;
            double dYs=dX;

            DrawLineAntiAlias(X0,Y0,X1,Y1,Sigma,(byte)Math.Round(R),(byte)Math.Round(G),(byte)Math.Round(B));
            Xs=X0+(1-Rnorm)*dX+Rnorm*dXs/3.5;
            Ys=Y0+(1-Rnorm)*dY+Rnorm*dYs/3.5;
            DrawLineAntiAlias(X1,Y1,Xs,Ys,Sigma,(byte)Math.Round(R),(byte)Math.Round(G),(byte)Math.Round(B));
            Xs=X0+(1-Rnorm)*dX-Rnorm*dXs/3.5;
            Ys=Y0+(1-Rnorm)*dY-Rnorm*dYs/3.5;
            DrawLineAntiAlias(X1,Y1,Xs,Ys,Sigma,(byte)Math.Round(R),(byte)Math.Round(G),(byte)Math.Round(B));

        }
    }
}
