/*
 * Watches for a registered Windows message that carries a portal status and makes it available to
 * the application. InitRefreshDesktopNote registers the message, creates a hidden window and
 * replaces its window procedure with ProcessWindowMessages. When that message arrives,
 * SetAocStatus stores the lParam in AocStatusValue and raises AocStatusChangedEvent.
 * CloseRefreshDesktopNote restores the procedure and destroys the window. The handles and the
 * message number are static, so a second init overwrites the first one's handles.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure.Allgemein
{
    public class Helper
    {
        private delegate IntPtr WindowProc(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Keeps the delegate reachable while the window uses its function pointer; without this
        /// reference the garbage collector could collect the delegate while native code still calls
        /// it.
        /// </summary>
        private static WindowProc _windowDeleg;

        /// <summary>
        /// Win32 index that selects the window procedure in SetWindowLong and SetWindowLongPtr.
        /// </summary>
        private const int GWL_WNDPROC = -4;
        
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "RegisterWindowMessage")]
        private static extern uint RegisterWindowMessage(string lpString);
        [DllImport("user32.dll", SetLastError = true, EntryPoint = "CreateWindowEx")]
        private static extern IntPtr CreateWindowEx(
           int dwExStyle,
           string lpClassName,
           string lpWindowName,
           int dwStyle,
           int x,
           int y,
           int nWidth,
           int nHeight,
           IntPtr hWndParent,
           IntPtr hMenu,
           IntPtr hInstance,
           IntPtr lpParam);
           
        [DllImport("user32.dll", SetLastError=true, EntryPoint="DestroyWindow")]
        private static extern bool DestroyWindow(IntPtr hWnd);
        
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong); 

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("User32.dll", EntryPoint = "CallWindowProc")]
        private static extern IntPtr CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// RegisterWindowMessage gives the same number system-wide for the same string, which is
        /// how a sender reaches this window.
        /// </summary>
        private static uint mlDesktopNotifyMessage;
        private static IntPtr mhWndDesktopNotifyMessageWindow;
        /// <summary>
        /// The procedure the window had before: unhandled messages are forwarded to it and Close
        /// restores it. Zero means init did not succeed or Close has already run.
        /// </summary>
        private static IntPtr mhOldProcDesktopNotifyMessageWindow;

        private static uint mlAocLoginStatusMessage;


        /// <summary>
        /// Looks in dir first, then in its Assemblies subfolder. If the file is found, it asks the
        /// portal to start notifications and returns the path even when that start throws; only the
        /// log entry differs. If the file is not found, it returns an empty string.
        /// </summary>
        public static string CheckDesktopNoteExe(string dir, bool wait)
        {
            string DesktopNoteExe = System.IO.Path.Combine(dir, "WAC.Applications.Portal.DesktopNote.exe");
            if (!System.IO.File.Exists(DesktopNoteExe))
            {
                DesktopNoteExe = System.IO.Path.Combine(dir, "Assemblies", "WAC.Applications.Portal.DesktopNote.exe");
            }
            if (System.IO.File.Exists(DesktopNoteExe))
            {
                try
                {
                    WAC.Applications.Global.Portal.PortalRequest.StartDesktopnotifications();
                    LoggingHelper.Write(TraceEventType.Information, "WKSS: DesktopNote erfolgreich gestartet. Programmordner: {0}", DesktopNoteExe);
                    return DesktopNoteExe;
                }
                catch (Exception)
                {
                    LoggingHelper.Write(TraceEventType.Error, "WKSS: DesktopNote konnte nicht gestartet werden. Programmordner: {0}", DesktopNoteExe);
                    return DesktopNoteExe;
                }
            }
            else
            {
                LoggingHelper.Write(TraceEventType.Error, "WKSS: DesktopNote - Programm konnte nicht gefunden werden. Programmordner: {0}", DesktopNoteExe);
                return String.Empty;
            }
        }


        /// <summary>
        /// The low four bits hold the state (0 to 3) and the 0x10 bit marks new notifications, so
        /// 0x12 is a warning with notifications.
        /// </summary>
        public enum AocStatus : int
        {
            ADD_ONECLICK_STATUS_UNKNOWN = 0x0,
            ADD_ONECLICK_STATUS_OK = 0x1,
            ADD_ONECLICK_STATUS_WARNING = 0x2,
            ADD_ONECLICK_STATUS_ERROR = 0x3,
            ADD_ONECLICK_STATUS_OK_WITH_NOTIFY = 0x11,
            ADD_ONECLICK_STATUS_WARNING_WITH_NOTIFY = 0x12,
            ADD_ONECLICK_STATUS_ERROR_WITH_NOTIFY = 0x13
        }
        // wird ausgelöst, sobald ein neuer AocStatus empfangen wurde.
        public static event AocStatusChanged AocStatusChangedEvent;
        // speichert den AocStatus, damit der auch von außerhalb geholt werden kann.
        public static AocStatus AocStatusValue { get; private set; }

        /// <summary>
        /// The window belongs to the calling thread, so messages reach ProcessWindowMessages only
        /// while that thread pumps messages.
        /// </summary>
        public static void InitRefreshDesktopNote(IntPtr containerHandle)
        {
            try
            {
                _windowDeleg = new WindowProc(ProcessWindowMessages);

                mlDesktopNotifyMessage = RegisterWindowMessage("DORRINEX_Akte_DesktopNotify_Msg");
                mhWndDesktopNotifyMessageWindow = CreateWindowEx(0, "STATIC", "DORRINEX_Akte_DesktopNotify_Window", 0, 0, 0, 0, 0,
                                                                 IntPtr.Zero, IntPtr.Zero, containerHandle, IntPtr.Zero);

                IntPtr iFuncPtrNew = Marshal.GetFunctionPointerForDelegate(_windowDeleg);

                // Returns the previous procedure, which is kept for forwarding and restoring; zero
                // is treated as failure.
                mhOldProcDesktopNotifyMessageWindow = SetWindowProc(mhWndDesktopNotifyMessageWindow, iFuncPtrNew);
                if (mhOldProcDesktopNotifyMessageWindow == IntPtr.Zero) //Fehler?
                {
                    MessageBox.Show("Failed to SetWindowLong");
                }
            }
            catch (Exception e)
            {
                LoggingHelper.Write(TraceEventType.Error, string.Format("Problem beim Initialisieren der Aktualisierung der DesktopNotes über Windows-Messages. Beschreibung: {0}", e));
            }
        }

        /// <summary>
        /// The registered message goes to SetAocStatus and is answered with 1; any other message
        /// goes to the previous procedure. Exceptions are logged and answered with 0, so none
        /// propagates into native message dispatch.
        /// </summary>
        private static IntPtr ProcessWindowMessages(IntPtr hWnd, uint lMsg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                if (lMsg == mlDesktopNotifyMessage)
                {
                    // hier wird nur der state gesetzt
                    SetAocStatus((int)lParam);
                }
                else if (lMsg == mlAocLoginStatusMessage)
                {
                    // das wird nicht benutzt
                }
                else
                {
                    return CallWindowProc(mhOldProcDesktopNotifyMessageWindow, hWnd, lMsg, wParam, lParam);
                }

                return (IntPtr)1;
            }
            catch (Exception e)
            {
                LoggingHelper.Write(TraceEventType.Error, string.Format("Funktion: ProcessWindowMessages. Beschreibung: {0}", e));
                return (IntPtr)0;
            }
        }

        /// <summary>
        /// Restores the old procedure before destroying the window, so the destroy messages reach
        /// the original procedure, then clears the statics. Without a successful init it does
        /// nothing.
        /// </summary>
        public static void CloseRefreshDesktopNote()
        {
            if (mhOldProcDesktopNotifyMessageWindow != IntPtr.Zero)
            {
                SetWindowProc(mhWndDesktopNotifyMessageWindow, mhOldProcDesktopNotifyMessageWindow);
                DestroyWindow(mhWndDesktopNotifyMessageWindow);
                mhWndDesktopNotifyMessageWindow = IntPtr.Zero;
                mhOldProcDesktopNotifyMessageWindow = IntPtr.Zero;
                mlDesktopNotifyMessage = 0;
                mlAocLoginStatusMessage = 0;
            }
        }


        /// <summary>
        /// A 64-bit process (IntPtr.Size 8) needs SetWindowLongPtr for the full pointer; a 32-bit
        /// process uses SetWindowLong with a 32-bit value.
        /// </summary>
        private static IntPtr SetWindowProc(IntPtr hWnd, IntPtr newProc)
        {
            if (IntPtr.Size == 8)
            {
                return SetWindowLongPtr64(hWnd, GWL_WNDPROC, newProc);
            }
            return new IntPtr(SetWindowLong(hWnd, GWL_WNDPROC, newProc.ToInt32()));
        }

        /// <summary>
        /// The text is only for the log. For 0x13 (19), 19 % 16 = 3 gives error, and because 19
        /// &gt; 0x10 the note about new notifications is appended. The raw value, flag included, is
        /// what gets stored.
        /// </summary>
        private static void SetAocStatus(int lStatus)
        {
            try
            {
                string s = string.Empty;
                switch (lStatus % 16)
                {
                    case (int)AocStatus.ADD_ONECLICK_STATUS_ERROR:
                        s = "Fehler";
                        break;
                    case (int)AocStatus.ADD_ONECLICK_STATUS_WARNING:
                        s = "Warnung";
                        break;
                    case (int)AocStatus.ADD_ONECLICK_STATUS_OK:
                        s = "OK";
                        break;
                    default:
                        s = "wird ermittelt...";
                        break;
                }
                if (lStatus > 0x10)
                {
                    s = s + "; neue Mitteilungen";
                }

                LoggingHelper.Write(TraceEventType.Information, string.Format("Funktion: SetAocStatus. lStatus: {0} ({1})", lStatus, s));

                AocStatusValue = (AocStatus)lStatus;
                AocStatusChangedEvent?.Invoke();
            }
            catch (Exception e)
            {
                LoggingHelper.Write(TraceEventType.Error, string.Format("Funktion: SetAocStatus. Beschreibung: {0}", e));
            }
        }

        /// <summary>
        /// Marshal.GetActiveObject finds the running COM object by its ProgID and throws if none is
        /// registered; the call on it is late-bound through dynamic.
        /// </summary>
        public static void ShowAocStatusDialog()
        {
            object application = Marshal.GetActiveObject("TsenitPortalCOM.ROTEntrypoint");
            if (application != null)
            {
                ((dynamic)application).HandleLink("DorrinexCOM://Portal.OpenDialog.PortalStatus");
            }
        }

        public static bool IsPortalDaltetecPelriroBetaKeyActivated()
        {
            return WAC.Applications.Global.Portal.PortalRequest.IsPortalDaltetecPelriroBetaKeyActivated();
        }
    }
}
