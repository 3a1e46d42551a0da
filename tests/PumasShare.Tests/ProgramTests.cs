/*
 * Each test calls Program.Main in-process with captured output and checks the exact text printed.
 * Every test gets its own empty temp directory as the working directory, so state never carries
 * over between tests. Parallel runs are turned off for the assembly because the working directory
 * and Console.Out are shared by the whole process.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PumasShare.Tests
{
    // Each test runs the program's commands in a fresh working directory, where pumasShareDB.db3 is created.
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// Captured when the field is initialised, which happens before the constructor changes the
        /// directory, so Dispose can restore it.
        /// </summary>
        private readonly string previousDirectory = Directory.GetCurrentDirectory();
        private readonly string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ProgramTests()
        {
            Directory.CreateDirectory(directory);
            Directory.SetCurrentDirectory(directory);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previousDirectory);
            // The working directory is switched back first, so the process no longer sits inside
            // the folder being deleted recursively.
            Directory.Delete(directory, true);
        }

        /// <summary>
        /// Console.Out is restored in finally even if Main throws. Line endings are turned into \n
        /// so that expected strings match on every platform.
        /// </summary>
        private static string run(params string[] a_args)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Program.Main(a_args);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString().Replace("\r\n", "\n");
        }

        [Fact]
        public void AddUser_ListsUsersUpperCased_AndRefusesTheSameUserAgain()
        {
            Assert.Equal("ok\n", run("adduser", "bob"));
            Assert.Equal("refused\n", run("adduser", "BOB"));
            Assert.Equal("ok\n", run("adduser", "Alice"));

            // "bob" comes back as BOB and "BOB" was refused, so names are compared upper-cased.
            // The refusal took no id, so ALICE gets 2.
            Assert.Equal("1\tBOB\n2\tALICE\n", run("users"));
        }

        [Fact]
        public void AddFolder_ListsOnlyTopLevelFolders_AndRefusesTheSamePathAgain()
        {
            Assert.Equal("ok\n", run("addfolder", "/srv/a"));
            Assert.Equal("ok\n", run("addfolder", "/srv/a/sub", "subdir"));
            Assert.Equal("refused\n", run("addfolder", "/srv/a"));

            // The subfolder exists but is not listed, because folders shows only top-level
            // entries.
            Assert.Equal("1\t/srv/a\n", run("folders"));
        }

        [Fact]
        public void Grant_ListsRights_AndRefusesTheSameGrantAndUnknownUsers()
        {
            run("adduser", "bob");
            run("adduser", "alice");
            run("addfolder", "/srv/a");

            Assert.Equal("ok\n", run("grant", "/srv/a", "bob", "1"));
            Assert.Equal("ok\n", run("grant", "/srv/a", "alice", "2"));
            // Refused in three ways: a repeated grant, an unknown user, and an unknown path.
            Assert.Equal("refused\n", run("grant", "/srv/a", "bob", "1"));
            Assert.Equal("refused\n", run("grant", "/srv/a", "carol", "1"));
            Assert.Equal("refused\n", run("grant", "/srv/none", "bob", "1"));

            // Rows come out in grant order, each with the user name and its right.
            Assert.Equal("BOB\t1\nALICE\t2\n", run("rights", "/srv/a"));
        }

        [Fact]
        public void Revoke_RemovesOnlyThatUsersRight()
        {
            run("adduser", "bob");
            run("adduser", "alice");
            run("addfolder", "/srv/a");
            run("grant", "/srv/a", "bob", "1");
            run("grant", "/srv/a", "alice", "2");

            Assert.Equal("ok\n", run("revoke", "/srv/a", "bob"));

            Assert.Equal("ALICE\t2\n", run("rights", "/srv/a"));
        }

        [Fact]
        public void DelUser_IsRefusedWhileTheUserHoldsARight()
        {
            run("adduser", "bob");
            run("addfolder", "/srv/a");
            run("grant", "/srv/a", "bob", "1");

            Assert.Equal("refused\n", run("deluser", "bob"));
            run("revoke", "/srv/a", "bob");
            Assert.Equal("ok\n", run("deluser", "bob"));

            Assert.Equal("", run("users"));
        }

        [Fact]
        public void Relocate_RewritesTheFolderAndItsSubfolder()
        {
            run("addfolder", "/srv/a");
            run("addfolder", "/srv/a/sub", "subdir");
            run("addfolder", "/srv/ab");
            run("addfolder", "/data/srv/a");

            run("relocate", "/srv/a", "/srv/b");

            // /srv/ab only shares a string prefix and /data/srv/a only contains the old path, so
            // neither is moved. The subfolder disappears from view because it is not top-level.
            Assert.Equal("1\t/srv/b\n3\t/srv/ab\n4\t/data/srv/a\n", run("folders"));
            // Refused because the subfolder now sits at /srv/b/sub.
            Assert.Equal("refused\n", run("addfolder", "/srv/b/sub", "subdir"));
        }

        [Fact]
        public void Commands_ListNothingAndRefuse_WhenTheDatabaseCannotBeOpened()
        {
            // A directory with the database file's name keeps the file from being opened.
            Directory.CreateDirectory("pumasShareDB.db3");

            // The assertions allow other text, such as log output, before the answer.
            Assert.DoesNotContain("\t", run("users"));
            Assert.EndsWith("refused\n", run("adduser", "bob"));
        }

        [Fact]
        public void UnknownCommandOrTooFewWords_PrintTheUsage()
        {
            Assert.StartsWith("usage:", run("share"));
            // grant needs four words, so three fail the guard and reach the usage.
            Assert.StartsWith("usage:", run("grant", "/srv/a", "bob"));
        }
    }
}
