/*
 * Keeps shared viewer references and a single lazily created PointXP6MainForm, built on
 * App.PxpCore and themed once, which later calls redisplay instead of rebuilding.
 */
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Collections.Concurrent;
using Nancy.Hosting.Self;
using TalviRen.Astro;
using TalviRen.Maths;
using TalviRenZed;

using TalviRen;
using AltaNix;
using PXPLibWF;
using TalviRen.Config;
using AltaNix.Controls;
using GuiUtil = TalviRen.GuiUtil;

namespace FENREFEN
{
    class Gui
    {
        public static ucSkyViewer SkyViewer = null;
        public static SimpleFits.FitsViewControl FitsViewer = null;

        private static PointXP6MainForm _pxpForm = null;

        public static void ShowPointXPForm()
        {
            if (_pxpForm == null)
            {
                _pxpForm = new PointXP6MainForm(App.PxpCore);
                // Attached only when the form is first created, so repeated calls never stack
                // duplicate closing handlers.
                _pxpForm.FormClosing += GuiUtil.HideUnlessShuttingDown;
                _pxpForm.ApplyThemeToAllForms();
            }

            GuiUtil.DisplayForm(_pxpForm);
        }

    }
}
