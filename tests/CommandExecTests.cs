/*
 * Runs CommandExec's file and folder commands end to end in a fresh temporary folder named with a
 * new GUID. It covers copying with and without overwrite, moving, archiving into a folder or
 * beside the file, emptying and removing folders, deleting, and starting a shell command. The
 * finally block removes the whole tree even when an assert fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ClassLib;
using Xunit;

public class CommandExecTests
{
    [Fact]
    public void FileCommands_MoveCopyArchiveDeleteFoldersAndShell()
    {
        var root = Path.Combine(Path.GetTempPath(), "CommandExecTests" + Guid.NewGuid().ToString("N"));
        var archive = Path.Combine(root, "archive");
        CommandExec.CreateDir(archive);
        try
        {
            var source = Path.Combine(root, "a.txt");
            var copy = Path.Combine(root, "b.txt");
            File.WriteAllText(source, "one");
            File.WriteAllText(copy, "old");

            // Without overwrite, an existing target throws IOException, and the target keeps its
            // old text until the copy that follows.
            Assert.Throws<IOException>(() => CommandExec.CopyFile(source, copy, false));
            CommandExec.CopyFile(source, copy, true);
            Assert.Equal("one", File.ReadAllText(copy));

            var moved = Path.Combine(root, "c.txt");
            CommandExec.MoveFile(copy, moved, true);
            Assert.False(File.Exists(copy));
            Assert.Equal("one", File.ReadAllText(moved));

            CommandExec.ArchiveFile(moved, archive);
            var archived = Assert.Single(Directory.GetFiles(archive));
            // The archived name is the original name followed by a dot and ten digits.
            Assert.Matches(@"c\.txt\.\d{10}$", archived);
            CommandExec.ArchiveFile(source);
            Assert.Single(Directory.GetFiles(root, "a.txt.*"));

            CommandExec.EmptyDir(archive);
            Assert.Empty(Directory.GetFiles(archive));

            var touched = Path.Combine(root, "touched");
            CommandExec.Shell("touch " + touched);
            // The command may still be running when Shell returns, so the test polls for the file
            // for up to ten seconds.
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!File.Exists(touched) && DateTime.UtcNow < deadline)
                Thread.Sleep(20);
            Assert.True(File.Exists(touched));
            Assert.ThrowsAny<Exception>(() => CommandExec.Shell("\"/no such/program\" x"));

            CommandExec.DeleteFile(touched);
            Assert.False(File.Exists(touched));
            CommandExec.RemoveDir(archive, false);
            Assert.False(Directory.Exists(archive));
        }
        finally
        {
            CommandExec.RemoveDir(root, true);
        }
    }
}
