/*
 * Declares the automation surface of an image object. It covers opening, creating, saving and
 * closing an image, window placement and zoom, pixel and scan-line access, FITS keywords, and
 * conversion between pixel positions and RA/Dec. Like the camera interface, it returns int codes
 * from its actions, inherits IDisposable and carries a ComProgId attribute.
 */
using TalviRen.SafeComWrapper;
using System;

namespace TalviRen.ComWrappers
{
    /// <summary>
    /// Created when an image was captured, returned through an active camera's LastImage property, or created using CreateImage.
    /// Ala the base interface class for TheSkyX.ccdsoftImage
    /// </summary>
    //Version X:
    [ComProgId("TheSkyX.ccdsoftImage")]
    public interface ITheSkyX_CcdSoftImage : IDisposable
    {
        /// <summary>
        /// CCDSoftImage methods and properties
        /// </summary>

        int WidthInPixels { get; }

        int HeightInPixels { get; }

        int Open();

        int AttachToActive();

        int Save();

        /// <summary>
        /// Width, height and bit depth are all ints; for example, New(1024, 768, 16) describes a
        /// 1024 × 768 frame at 16 bits per pixel.
        /// </summary>
        int New(int p_Width, int p_Height, int p_BitsPerPixel);

        int Close();

        int Visible { get; set; }

        int DetachOnClose { get; set; }

        int DataPtr { get; }

        int ModifiedFlag { get; set; }

        int Range { get; set; }

        int Background { get; set; }

        int SetActive();

        int Resize(int p_NewWidth, int p_NewHeight);

        int WindowTop { get; set; }

        int WindowLeft { get; set; }

        int WindowBottom { get; }

        int WindowRight { get; }

        int Zoom(int p_Numerator, int p_Denominator);

        object scanLine(int p_i);

        int AutoContrast(int p_Method, int p_Background, int p_Highlight);

        object FITSKeyword(string p_qsKeyword);

        void setFITSKeyword(string p_qsKeyword, object p_Value);

        /// <summary>
        /// Results come back through the two ref doubles, with the int return as the only status.
        /// RADecToXY has the same shape in the other direction.
        /// </summary>
        int XYToRADec(double p_X, double p_Y, ref double p_pRA, ref double p_pDec);

        int RADecToXY(double p_ra, double p_dec, ref double p_X, ref double p_Y);

        int InsertWCS(object p_RedoExistingSolution);

        object WCSArray(int p_WCSIndex);

        double ScaleInArcsecondsPerPixel { get; set; }

        double NorthAngle { get; }

        object FindInventoryAtRADec(double p_ra, double p_dec);

        int ShowInventory();

        object InventoryArray(int p_InventoryIndex);

        int MakeComparisonStarChart(ref string p_pVal);

        string Path { get; set; }

        int SaveAs(int p_Type, object p_Param);

        int ApplyBackgroundRange();

        int RepairColumn(int p_ColumnToFix);

        /// <summary>
        /// The number of repaired pixels comes back through the ref int, separate from the returned
        /// code.
        /// </summary>
        int RemoveColdPixels(int p_ColdCriteria, ref int p_Repaired);

        int RemoveHotPixels(int p_HotCriteria, ref int p_pRepaired);

        double JulianDay { get; }

        int AttachToActiveAutoguider();

        int AttachToActiveImager();

        /// <summary>
        /// A read-write object, so the pixel data's element type is known only at run time.
        /// </summary>
        object DataArray { set; get; }

        double averagePixelValue();
    }
}
