/*
 * Runs the built mstosq program end to end as a separate dotnet process and compares the
 * target.sql it writes with exact expected text. Each test passes source text to Convert, which
 * uses a fresh temporary folder as the working directory and reads target.sql back from it. Inputs
 * use \r\n line breaks, while expected strings are written with \n and widened to
 * Environment.NewLine before comparing, so the tests hold on any platform.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace mstosq.Tests
{
    public class ProgramTests
    {
        // Starts the built program as a user does, in a new folder holding source.sql, and
        // returns the target.sql it writes there.
        private static string Convert(string _Source)
        {
            // A Guid-named folder keeps repeated or parallel runs from sharing files.
            string _Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(_Folder);
            try
            {
                File.WriteAllText(Path.Combine(_Folder, "source.sql"), _Source);

                ProcessStartInfo _StartInfo = new ProcessStartInfo("dotnet");
                // The dll is looked up beside the test assembly, so the program must be built into
                // the test output folder.
                _StartInfo.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "mstosq.dll"));
                _StartInfo.WorkingDirectory = _Folder;
                using(Process _Process = Process.Start(_StartInfo))
                {
                    // Waiting first is required because ExitCode cannot be read while the process
                    // runs; a nonzero code fails the test before target.sql is read.
                    _Process.WaitForExit();
                    Assert.Equal(0, _Process.ExitCode);
                }

                return File.ReadAllText(Path.Combine(_Folder, "target.sql"));
            }
            finally
            {
                // Deleting recursively in finally removes the folder even when an assertion
                // throws.
                Directory.Delete(_Folder, true);
            }
        }

        [Fact]
        public void Converts_Each_Create_Table_Block_To_MySql()
        {
            // The CREATE INDEX block produces no output, and only the two tables are converted.
            string _Source =
                "USE Shop\r\n" +
                "go\r\n" +
                "CREATE TABLE dbo.Member\r\n" +
                "(\r\n" +
                "    Id Identifier NOT NULL IDENTITY ( 1,1 ),\r\n" +
                "    Ip Identifier_IP NOT NULL,\r\n" +
                "    Joined _Datetime NULL,\r\n" +
                "    Phone_No Phone NULL,\r\n" +
                "    Nick Nickname NOT NULL,\r\n" +
                "    CONSTRAINT PK_Member PRIMARY KEY  CLUSTERED (Id ASC,Ip ASC)\r\n" +
                ")\r\n" +
                "go\r\n" +
                "CREATE INDEX IX_Member ON dbo.Member (Ip)\r\n" +
                "go\r\n" +
                "CREATE TABLE dbo.Post\r\n" +
                "(\r\n" +
                "    No Identifier NOT NULL,\r\n" +
                "    Body Content_Long NULL,\r\n" +
                "    Hidden YesNo NOT NULL,\r\n" +
                "    CONSTRAINT PK_Post PRIMARY KEY  CLUSTERED (No ASC)\r\n" +
                ")\r\n" +
                "go\r\n";

            // The comparison is exact, so spacing counts: NOT NULL leaves two spaces before the
            // comma, NULL leaves one, IDENTITY disappears, and ASC is stripped from the key.
            string _Expected =
                "\n\n;\n" +
                "create table if not exists dbo.Member\n" +
                "(\n" +
                "    Id int(11)  ,\n" +
                "    Ip varchar(16)  ,\n" +
                "    Joined datetime ,\n" +
                "    Phone_No varchar(64) ,\n" +
                "    Nick varchar(64)  ,\n" +
                "    primary key(Id,Ip)\n" +
                ")\n" +
                ";\n" +
                "create table if not exists dbo.Post\n" +
                "(\n" +
                "    No int(11) ,\n" +
                "    Body varchar(4000) ,\n" +
                "    Hidden char(1)  ,\n" +
                "    primary key(No)\n" +
                ")\n" +
                ";\n";

            Assert.Equal(_Expected.Replace("\n", Environment.NewLine), Convert(_Source));
        }

        [Fact]
        public void Drops_Two_Token_Constraint_Line()
        {
            string _Source =
                "CREATE TABLE dbo.Log\r\n" +
                "(\r\n" +
                "    Id Identifier NOT NULL,\r\n" +
                "    CONSTRAINT PK_Log\r\n" +
                ")\r\n" +
                "go\r\n";

            // The two-token CONSTRAINT line vanishes, but the comma after the last column stays.
            string _Expected =
                "\n\n;\n" +
                "create table if not exists dbo.Log\n" +
                "(\n" +
                "    Id int(11) ,\n" +
                ")\n" +
                ";\n";

            Assert.Equal(_Expected.Replace("\n", Environment.NewLine), Convert(_Source));
        }
    }
}
