// Stand-in for the ActiveSync (RAPI) link to the PSION handheld, OpenNETCF.Desktop.Communication's
// RAPI, FileList and FileInformation, with only the members PSIONLink calls. The handheld's file
// system is the folder named by the environment variable PSION_DEVICE_ROOT (device path \A\B is
// <root>/A/B); the device is present while that folder exists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace OpenNETCF.Desktop.Communication
{
	/// <summary>
	/// A file or folder on the device, as EnumFiles lists it.
	/// </summary>
	public class FileInformation
	{
		private readonly string m_fileName;
		private readonly int m_fileAttributes;

		internal FileInformation(string fileName, int fileAttributes)
		{
			m_fileName = fileName;
			m_fileAttributes = fileAttributes;
		}

		public string FileName { get { return m_fileName; } }

		/// <summary>
		/// The System.IO.FileAttributes of the entry, as an int.
		/// </summary>
		public int FileAttributes { get { return m_fileAttributes; } }
	}

	public class FileList : IEnumerable
	{
		private readonly List<FileInformation> m_files = new List<FileInformation>();

		internal void Add(FileInformation file)
		{
			m_files.Add(file);
		}

		public int Count { get { return m_files.Count; } }

		public IEnumerator GetEnumerator()
		{
			return m_files.GetEnumerator();
		}
	}

	/// <summary>
	/// The ActiveSync events: Active when the device comes, Disconnect when it goes.
	/// </summary>
	public class ActiveSync
	{
		public event ActiveHandler Active;
		public event InactiveHandler Inactive;
		public event ListenHandler Listen;
		public event DisconnectHandler Terminated;
		public event DisconnectHandler Disconnect;
		public event ErrorHandler Error;

		internal void RaiseActive()
		{
			if (Active != null) Active();
		}

		internal void RaiseDisconnect()
		{
			if (Disconnect != null) Disconnect();
		}
	}

	public class RAPI
	{
		public enum RAPIFileAttributes
		{
			Normal = 0x80
		}

		private const int WATCH_INTERVAL_MS = 500;

		private readonly ActiveSync m_activeSync = new ActiveSync();
		private readonly Timer m_watchTimer;
		private bool m_devicePresent;
		private bool m_connected;

		public event ActiveHandler RAPIConnected;
		public event DisconnectHandler RAPIDisconnected;

		public RAPI()
		{
			// ActiveSync tells of a device that comes or goes: the folder is watched for that.
			m_devicePresent = DevicePresent;
			m_watchTimer = new Timer(WatchDevice, null, WATCH_INTERVAL_MS, WATCH_INTERVAL_MS);
		}

		public ActiveSync ActiveSync { get { return m_activeSync; } }

		public bool DevicePresent
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("PSION_DEVICE_ROOT");
				return !String.IsNullOrEmpty(root) && Directory.Exists(root);
			}
		}

		public void Connect()
		{
			if (!DevicePresent)
			{
				throw new InvalidOperationException("No device connected.");
			}
			m_connected = true;
			if (RAPIConnected != null) RAPIConnected();
		}

		public void Disconnect()
		{
			if (m_connected)
			{
				m_connected = false;
				if (RAPIDisconnected != null) RAPIDisconnected();
			}
		}

		public bool DeviceFileExists(string remoteFileName)
		{
			string path = DevicePath(remoteFileName);
			return File.Exists(path) || Directory.Exists(path);
		}

		/// <summary>
		/// Lists the entries of a device folder that match the pattern after its last backslash,
		/// e.g. "\My Documents\*"; null when the folder does not exist.
		/// </summary>
		public FileList EnumFiles(string fileName)
		{
			int separator = fileName.LastIndexOf('\\');
			string folder = DevicePath(fileName.Substring(0, separator));
			if (!Directory.Exists(folder))
			{
				return null;
			}

			FileList list = new FileList();
			foreach (string entry in Directory.GetFileSystemEntries(folder, fileName.Substring(separator + 1)))
			{
				list.Add(new FileInformation(Path.GetFileName(entry), (int)File.GetAttributes(entry)));
			}
			return list;
		}

		public void SetDeviceFileAttributes(string fileName, RAPIFileAttributes attributes)
		{
			File.SetAttributes(DevicePath(fileName), (FileAttributes)attributes);
		}

		public void CopyFileFromDevice(string localFileName, string remoteFileName, bool overwrite)
		{
			File.Copy(DevicePath(remoteFileName), localFileName, overwrite);
		}

		public void CopyFileToDevice(string localFileName, string remoteFileName)
		{
			File.Copy(localFileName, DevicePath(remoteFileName), true);
		}

		public void DeleteDeviceFile(string fileName)
		{
			string path = DevicePath(fileName);
			if (!File.Exists(path))
			{
				throw new FileNotFoundException("Device file not found.", fileName);
			}
			File.Delete(path);
		}

		public void CreateDeviceDirectory(string pathName)
		{
			Directory.CreateDirectory(DevicePath(pathName));
		}

		/// <summary>
		/// Writes a Windows CE shortcut: the target's length, '#', then the target.
		/// </summary>
		public void CreateDeviceShortcut(string shortcutName, string target)
		{
			File.WriteAllText(DevicePath(shortcutName), String.Format("{0}#{1}", target.Length, target));
		}

		private string DevicePath(string devicePath)
		{
			if (!DevicePresent)
			{
				throw new IOException("No device connected.");
			}

			string path = Environment.GetEnvironmentVariable("PSION_DEVICE_ROOT");
			foreach (string part in devicePath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
			{
				path = Path.Combine(path, part);
			}
			return path;
		}

		private void WatchDevice(object state)
		{
			bool present = DevicePresent;
			if (present == m_devicePresent)
			{
				return;
			}

			m_devicePresent = present;
			if (present)
			{
				m_activeSync.RaiseActive();
			}
			else
			{
				m_activeSync.RaiseDisconnect();
				Disconnect();
			}
		}
	}
}
