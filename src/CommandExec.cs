using System;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;

namespace ClassLib
{
	/// <summary>
	/// Interface containing Shell command replacements
	/// </summary>
	public class CommandExec
	{
		/// <summary>
		/// With OverWrite false an existing destination makes File.Move throw; with true the delete
		/// and the move are two separate steps, so a failed move leaves the old destination already
		/// gone.
		/// </summary>
		public static void MoveFile( string SourceFile, string DestFile, bool OverWrite )
		{
			// If we're doing an overwrite, delete the destination file
			if (OverWrite)
			{
				if (File.Exists(DestFile))
				{
					File.Delete(DestFile);
				}
			}
			// now move things.  Will raise an expeption on error
			File.Move(SourceFile, DestFile);
		}

		/// <summary>
		/// The suffix has no seconds, so two archives of the same name within one minute collide
		/// and the second File.Move throws.
		/// </summary>
		public static void ArchiveFile( string SourceFile )
		{
			// Archive with default date
			File.Move(SourceFile, SourceFile + "." + DateTime.Now.ToString("MMddyyHHmm"));
		}
		/// <summary>
		/// The archived name keeps only the file name of SourceFile, so files from different
		/// folders with the same name can collide in ArchiveDir.
		/// </summary>
		public static void ArchiveFile( string SourceFile, string ArchiveDir )
		{
			string FileName;

			FileName = Path.GetFileName(SourceFile);
			// Archive with date into the specified destination directory
			File.Move(SourceFile, Path.Combine(ArchiveDir, FileName) + "." + DateTime.Now.ToString("MMddyyHHmm"));
		}

		/// <summary>
		/// Same delete-then-act order as MoveFile: if File.Copy fails after the delete, the old
		/// destination is lost.
		/// </summary>
		public static void CopyFile( string SourceFile, string DestFile, bool OverWrite )
		{
			// If we're doing an overwrite, delete the destination file
			if (OverWrite)
			{
				if (File.Exists(DestFile))
				{
					File.Delete(DestFile);
				}
			}
			// now copy things.  Will raise an expeption on error
			File.Copy(SourceFile, DestFile);
		}

		public static void DeleteFile( string DeleteFile )
		{
			File.Delete(DeleteFile);
		}

		public static void CreateDir( string Path )
		{
			Directory.CreateDirectory(Path);
		}

		public static void SetCurrentDir( string Path )
		{
			Directory.SetCurrentDirectory(Path);
		}

		public static void RemoveDir( string Path, bool Recursive )
		{
			Directory.Delete(Path, Recursive);
		}
		/// <summary>
		/// Only files directly in Path are deleted; subdirectories and their contents stay.
		/// </summary>
		public static void EmptyDir( string Path )
		{
			// Just get the files and blast them
			string[] AllFiles = Directory.GetFiles(Path);

			foreach (string file in AllFiles)
			{
				File.Delete(file);
			}
		}

		/// <summary>
		/// Starts the program that Command names (quoted if its path has spaces) with the rest
		/// of Command as its arguments, and does not wait for it.
		/// </summary>
		public static void Shell( string Command )
		{
			string command = Command.Trim();
			int programEnd = command.StartsWith("\"") ? command.IndexOf('"', 1) + 1 : command.IndexOf(' ');
			if (programEnd <= 0)
				programEnd = command.Length;
			// Will raise an exception on error
			System.Diagnostics.Process.Start(command.Substring(0, programEnd).Trim('"'), command.Substring(programEnd).Trim());
		}
	}
}
