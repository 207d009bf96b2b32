/*
 * Converts a table script read from SourcePath into MySQL-style create table statements written to
 * TargetPath, reading it line by line. Lines are copied only between a CREATE TABLE line and a
 * lowercase go line, and everything outside those blocks is dropped. Inside a block, constraint
 * lines become a primary key clause, bare parentheses pass through, and each column line keeps its
 * name while its type words are swapped by a fixed list of text replacements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Configuration;

namespace mstosq
{
    class Program
    {
        static void Main(string[] args)
        {
            string _SourcePath = ConfigurationManager.AppSettings["SourcePath"];
            string _TargetPath = ConfigurationManager.AppSettings["TargetPath"];

            StreamWriter _StreamWriter = new StreamWriter(_TargetPath, false, Encoding.UTF8);
            // Each write reaches the file at once, without a separate Flush call.
            _StreamWriter.AutoFlush = true;
            _StreamWriter.WriteLine();
            _StreamWriter.WriteLine();
            _StreamWriter.WriteLine(";");

            // True only while inside a table block; it gates every branch below it.
            bool _IsRead = false;
            // Encoding.Default is UTF-8 on .NET, so the source must be saved in UTF-8 to read
            // correctly.
            foreach(string _Line in File.ReadAllLines(_SourcePath, Encoding.Default))
            {
                string _Command = _Line.Trim();
                if(_Command.IndexOf("CREATE TABLE") == 0)
                {
                    _IsRead = true;

                    // Replaces on the untrimmed line so the original indentation is kept.
                    _Command = _Line.Replace("CREATE TABLE", "create table if not exists");
                    _StreamWriter.WriteLine(_Command);

                    continue;
                }

                if(_IsRead == false)
                {
                    continue;
                }

                // Only an exact lowercase go ends the block; it closes the statement with a
                // semicolon.
                if(_Command == "go")
                {
                    _IsRead = false;
                    _StreamWriter.WriteLine(";");

                    continue;
                }
                if(_Command.IndexOf("CONSTRAINT") == 0)
                {
                    List<string> _PrimaryKey_List = new List<string>();
                    // For example, CONSTRAINT PK_T PRIMARY KEY CLUSTERED ( A ASC, B ASC ) gives
                    // tokens CONSTRAINT, PK_T, PRIMARY, KEY, CLUSTERED, A, ASC, B, ASC.
                    string[] _Tokens = _Command.Split(new char[] {' ', '(', ')', ','}, StringSplitOptions.RemoveEmptyEntries);
                    // A line of just two tokens, such as CONSTRAINT PK_T, writes nothing.
                    if(_Tokens.Length != 2)
                    {
                        // Starting at index 5 and stepping by 2 picks the column names and skips
                        // the sort words, so the example yields A and B.
                        for(int _Index = 5; _Index < _Tokens.Length; _Index += 2)
                        {
                            _PrimaryKey_List.Add(_Tokens[_Index]);
                        }

                        // The example is written as primary key(A,B), with commas only between
                        // names.
                        _StreamWriter.Write("    " + "primary key(");
                        for(int _Index = 0; _Index < _PrimaryKey_List.Count(); _Index++)
                        {
                            _StreamWriter.Write(_PrimaryKey_List.ElementAt(_Index));
                            if(_Index + 1 != _PrimaryKey_List.Count())
                            {
                                _StreamWriter.Write(",");
                            }
                        }
                        _StreamWriter.WriteLine(")");
                    }

                    continue;
                }
                if(_Command == "(" ||
                   _Command == ")")
                {
                    _StreamWriter.WriteLine(_Command);

                    continue;
                }
                    // CONVERT....
                // Only the words after the column name are converted, so the name is kept as it is.
                string _Name = _Command.Split(new char[] {' ', '\t'})[0];
                // For Id Identifier NOT NULL, the name is Id and the rest is " Identifier NOT
                // NULL,".
                _Command = _Command.Substring(_Name.Length);
                // Removing NULL and then NOT leaves " Identifier  ," in the example, which the
                // Identifier rule below turns into " int(11) ,".
                _Command = _Command.Replace("NULL", "");
                _Command = _Command.Replace("NOT", "");
                _Command = _Command.Replace("IDENTITY ( 1,1 )", "");
                _Command = _Command.Replace("_Bit", "int(11)");

                _Command = _Command.Replace("Identifier_Social_User", "varchar(20)");
                _Command = _Command.Replace("Identifier_IP", "varchar(16)");
                _Command = _Command.Replace("Identifier_Type", "int(11)");
                _Command = _Command.Replace("Identifier_User", "varchar(8)");
                _Command = _Command.Replace("Identifier_Social_User", "varchar(20)");
                _Command = _Command.Replace("Identifier_Device", "varchar(512)");
                _Command = _Command.Replace("Identifier_Identity", "int(32)");
                _Command = _Command.Replace("Identifier_Payload", "varchar(32)");

                // The surrounding spaces make only a standalone Nickname word match.
                _Command = _Command.Replace(" Nickname ", " varchar(64) ");
                _Command = _Command.Replace("YesNo", "char(1)");
                _Command = _Command.Replace("_Datetime", "datetime");
                _Command = _Command.Replace("Identifier ", "int(11)");
                _Command = _Command.Replace("Subject", "varchar(256)");
                // Content_Long must be replaced before Content, or the shorter rule would turn it
                // into varchar(2048)_Long.
                _Command = _Command.Replace("Content_Long", "varchar(4000)");
                _Command = _Command.Replace("Content", "varchar(2048)");
                _Command = _Command.Replace("Phone", "varchar(64)");
                _Command = _Command.Replace("Path", "varchar(256)");
                _Command = _Command.Replace(" Name ", " varchar(64) ");
                _Command = _Command.Replace(" Value ", " int(11) ");
                _Command = _Command.Replace("Push_Token", "varchar(1024)");
                _Command = _Command.Replace("_Exp", "int(32)");
                _Command = _Command.Replace("_Percent", "int(11)");
                _Command = _Command.Replace("_Float", "float");

                _Command = _Command.Replace("Identifier_Provider_Id", "varchar(30)");
                _Command = _Command.Replace("Identifier_Member_Id", "varchar(100)");
                _Command = _Command.Replace("Identifier_Email", "varchar(64)");
                _Command = _Command.Replace("Identifier_Password", "varchar(100)");
                _Command = _Command.Replace("Resource_Name", "varchar(40)");

                // The column name is written unchanged, followed by the converted remainder.
                _StreamWriter.WriteLine("    " + _Name + _Command);
            }
        }
    }
}
