/*
 * Five focus operation kinds, GOTO through ALIGN_Y, numbered 0 to 4 in declaration order.
 */
using NLog;
using FENREFEN.GUI.Forms;
using FENREFEN.Services;
using FENREFEN.Settings;
using TalviRen;
using TalviRen.Config;
using TalviRen.Datastruct;
using TalviRen.Hardware;

namespace FENREFEN.EdgeController
{
    internal enum FocusOperation
    {
        GOTO,
        TIP,
        TILT,
        ALIGN_X,
        ALIGN_Y,
    }
}
