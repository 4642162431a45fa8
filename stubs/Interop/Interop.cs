// Stand-in for the maker's Galvilix.Interop library (Win32 calls, not available under Mono), written from the program's calls.
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Galvilix.Interop
{
	public enum WindowsMessage { WM_DEVICECHANGE = 0x0219, DBT_DEVICEARRIVAL = 0x8000, DBT_DEVICEREMOVECOMPLETE = 0x8004 }

	[Serializable]
	public class DeviceEventArgs : EventArgs
	{
		readonly int mEvent;
		readonly char mDriveLetter;

		public DeviceEventArgs(int deviceEvent, char driveLetter)
		{
			mEvent = deviceEvent;
			mDriveLetter = driveLetter;
		}

		public int Event { get { return mEvent; } }
		public char DriveLetter { get { return mDriveLetter; } }
	}

	public delegate void DeviceEventHandler(object sender, DeviceEventArgs a);

	/// <summary>Watches a window's messages for device changes of volumes and raises Notify with the drive letter.</summary>
	public class DeviceEventWatcher : NativeWindow
	{
		public event DeviceEventHandler Notify;

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == (int)WindowsMessage.WM_DEVICECHANGE && m.LParam != IntPtr.Zero && Marshal.ReadInt32(m.LParam, 4) == 2 /* DBT_DEVTYP_VOLUME */)
			{
				int unitMask = Marshal.ReadInt32(m.LParam, 12);
				for (int i = 0; i < 26; i++)
					if ((unitMask & (1 << i)) != 0 && Notify != null)
						Notify(this, new DeviceEventArgs(m.WParam.ToInt32(), (char)('A' + i)));
			}
			base.WndProc(ref m);
		}
	}

	public struct Win32LastInputInfo
	{
		public static readonly int SizeOf = Marshal.SizeOf(typeof(Win32LastInputInfo));
		public uint cbSize;
		public int dwTime;
	}

	public static class User32
	{
		static readonly Hashtable sMessages = new Hashtable();

		/// <summary>Gives each message name its own number in the range Windows uses for registered messages.</summary>
		public static uint RegisterWindowMessage(string name)
		{
			lock (sMessages)
			{
				if (!sMessages.ContainsKey(name))
					sMessages[name] = (uint)(0xC000 + sMessages.Count);
				return (uint)sMessages[name];
			}
		}

		// The tick count of the program's own last keyboard (0x100-0x109) or mouse (0x200-0x20E) message; Mono has no
		// system-wide input time. The first call installs a message filter on the calling (UI) thread; 0 until input.
		public static bool GetLastInputInfo(out Win32LastInputInfo info)
		{
			if (sInputFilter == null)
			{
				sInputFilter = new InputFilter();
				Application.AddMessageFilter(sInputFilter);
			}
			info = new Win32LastInputInfo();
			info.cbSize = (uint)Win32LastInputInfo.SizeOf;
			info.dwTime = sInputFilter.LastInput;
			return true;
		}

		static InputFilter sInputFilter;

		sealed class InputFilter : IMessageFilter
		{
			public int LastInput;

			public bool PreFilterMessage(ref Message m)
			{
				if ((m.Msg >= 0x100 && m.Msg <= 0x109) || (m.Msg >= 0x200 && m.Msg <= 0x20E))
					LastInput = Environment.TickCount;
				return false;
			}
		}
	}

	public static class Shell32
	{
		/// <summary>The program's own active window (Mono has no system-wide foreground window).</summary>
		public static IntPtr GetForegroundWindow()
		{
			Form active = Form.ActiveForm;
			return active == null ? IntPtr.Zero : active.Handle;
		}

		public static void FlushMemory()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
	}
}

namespace Galvilix.Interop.System
{
	// The program imports this namespace; nothing in it is called.
	internal static class NamespaceMarker { }
}
