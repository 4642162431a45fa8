// Stand-in for the maker's Galvilix.DataClad engine library (not available here), written from the program's calls.
using System;
using System.Text;
using XMLSettings;

namespace Galvilix.DataClad.Utility
{
	// One status word, three parts:
	// - the simple state (bits 0-9, SimpleMask = StatusMask): what the tray icon and the main window show. Its values
	//   are ordered, so comparing (x & WorkingMask) picks the busiest plan: Idle < Pending < InProgress|HavePendingFiles
	//   < InProgress|CatchingUp < InProgress|Processing. NotResponding (0) and Disconnected lie below everything else.
	// - the error part (bits 16-18): ErrorMask is set with every error; ErrDestSpaceFull ranks above ErrLocalSpaceFull.
	// - the detail of one plan (bits 20-29, the *Mask members): exactly one of Paused/Running/Idle/Checking/
	//   Transferring/Stopped/WaitingMask is set, plus Complete/UIR/FatalMask as extra marks.
	[Flags]
	public enum StatusCode
	{
		NotResponding = 0,
		Disconnected = 0x1,
		Running = 0x2,
		Paused = 0x4,
		Idle = 0x8,
		Pending = 0x10,
		InProgress = 0x20,
		HavePendingFiles = 0x40,
		CatchingUp = 0x80,
		Processing = 0x100,
		BackingUp = InProgress | Processing,
		Restoring = InProgress | 0x200,
		SimpleMask = 0x3FF,
		StatusMask = SimpleMask,
		WorkingMask = Idle | Pending | InProgress | HavePendingFiles | CatchingUp | Processing,

		ErrorMask = 0x10000,
		ErrLocalSpaceFull = ErrorMask | 0x20000,
		ErrDestSpaceFull = ErrorMask | 0x40000,

		PausedMask = 0x100000,
		RunningMask = 0x200000,
		IdleMask = 0x400000,
		CheckingMask = 0x800000,
		TransferringMask = 0x1000000,
		StoppedMask = 0x2000000,
		WaitingMask = 0x4000000,
		CompleteMask = 0x8000000,
		UIRMask = 0x10000000,
		FatalMask = 0x20000000,
	}

	public static class ReturnCodes
	{
		// An engine that answers but has not attached its plans yet; anything above it is configured and running.
		public const StatusCode UNCONFIGURED = StatusCode.Disconnected;
	}

	public enum ResultCode { Success, Skipped, Failed, Cancelled }

	public static class StatusCodeFormatter
	{
		// The plan's detail part is read first, the simple state second; withDetails adds the error marks.
		public static string ToFriendlyString(StatusCode code, bool withDetails)
		{
			StringBuilder text = new StringBuilder(MainText(code));
			if (withDetails)
			{
				if ((code & StatusCode.ErrDestSpaceFull) == StatusCode.ErrDestSpaceFull) text.Append(" - the destination is full");
				else if ((code & StatusCode.ErrLocalSpaceFull) == StatusCode.ErrLocalSpaceFull) text.Append(" - the local disk is full");
				if ((code & StatusCode.UIRMask) != 0) text.Append(" - your action is needed");
				if ((code & StatusCode.FatalMask) != 0) text.Append(" - stopped by an error");
			}
			return text.ToString();
		}

		static string MainText(StatusCode code)
		{
			if ((code & StatusCode.PausedMask) != 0) return "Paused";
			if ((code & StatusCode.StoppedMask) != 0) return "Stopped";
			if ((code & StatusCode.WaitingMask) != 0) return "Waiting for the destination";
			if ((code & StatusCode.CheckingMask) != 0) return "Checking for new and changed files";
			if ((code & StatusCode.TransferringMask) != 0) return "Backing up";
			if ((code & (StatusCode.RunningMask | StatusCode.CompleteMask)) == (StatusCode.RunningMask | StatusCode.CompleteMask)) return "Backup complete";
			if ((code & StatusCode.RunningMask) != 0) return "Backup running";
			if ((code & StatusCode.IdleMask) != 0) return "Idle";
			switch (code & StatusCode.SimpleMask)
			{
				case StatusCode.NotResponding: return "Not responding";
				case StatusCode.Disconnected: return "Not connected";
				case StatusCode.Running: return "Starting";
				case StatusCode.Paused: return "Paused";
				case StatusCode.Idle: return "Idle";
				case StatusCode.Pending: return "Backup pending";
				case StatusCode.InProgress | StatusCode.HavePendingFiles: return "Files waiting to be backed up";
				case StatusCode.InProgress | StatusCode.CatchingUp: return "Checking for new and changed files";
				case StatusCode.BackingUp: return "Backing up";
				case StatusCode.Restoring: return "Restoring";
				default: return code.ToString();
			}
		}
	}

	public enum ProviderDestinationStatus { Online }

	[Serializable]
	public class SpaceInfo
	{
		readonly bool mKnown;
		readonly ulong mFree;

		// known = false: the destination has no fixed limit (free space reported as UInt64.MaxValue). The program
		// reads only these two; the status, used space and quota it passes are not kept.
		public SpaceInfo(ProviderDestinationStatus status, bool known, ulong freeSpace, ulong usedSpace, ulong quota)
		{
			mKnown = known;
			mFree = freeSpace;
		}

		public bool IsKnown { get { return mKnown; } }
		public ulong FreeSpace { get { return mFree; } }
	}

	public static class MIBSupport
	{
		// A plan whose provider sells online space carries ProviderSettings/mib = True in its plan file.
		public static bool IsProviderMIB(string settingsFile)
		{
			string value = new Settings("", settingsFile).GetSettingStr("ProviderSettings", "mib", Boolean.FalseString);
			bool mib;
			return Boolean.TryParse(value, out mib) && mib;
		}
	}
}
