/*
 * Converts each Access database named in a text list to a newer file format by driving Access over
 * COM, and writes progress to the console and to a log file beside the executable. Main reads the
 * list path from the first command-line argument and creates one Access instance. For each listed
 * path it opens the database and skips it if its format is already at or above the target.
 * Otherwise it converts the database into a sibling "_new" file and moves that file over the
 * original path. Errors for a single database are logged and the loop moves on.
 */
using System;
using System.IO;
using Microsoft.Office.Interop.Access;

namespace MdbConverter2010
{
  class Program
  {
      /// <summary>
      /// Holds the single Access instance, created once before the loop and reused for every
      /// database in the list.
      /// </summary>
      public static Microsoft.Office.Interop.Access.Application accAppComObj;
      static void Main()
      {
        string[] CommandArgs = Environment.GetCommandLineArgs();
        // Element 0 of the command-line arguments is the program's own path, so the log file is
        // written to the executable's directory.
        string startupPath = Path.GetDirectoryName(CommandArgs[0]);

        StreamWriter sw;
        string logFileName = "AccessMDBConverter.log";

        string logPath = Path.Combine(startupPath, logFileName);
        // This StreamWriter constructor overwrites any log left by an earlier run instead of
        // appending to it.
        sw = new StreamWriter(logPath);

        // Because element 0 is the program path, the catalog list must be element 1, so the array
        // needs at least two entries.
        if (CommandArgs.Length <= 1)
        {
          sw.WriteLine("AccessMDBConverter: Missing cataloglist, program stopped");
          Console.WriteLine("AccessMDBConverter: Missing cataloglist, program stopped");
          sw.Close();
          return;
        }
        string catalogListPath = CommandArgs[1];
        if (!File.Exists(catalogListPath))
        {
          sw.WriteLine("AccessMDBConverter: Cataloglist file doesn't exist. Cann't convert.");
          Console.WriteLine("AccessMDBConverter: Cataloglist file doesn't exist. Cann't convert.");
          sw.Close();
          return;
        }

        DateTime dateAndTime = DateTime.Now;
        string dateStr = dateAndTime.ToLongDateString() + " -- " + dateAndTime.ToLongTimeString();
        sw.WriteLine("AccessMDBConverter: Start Converting");
        Console.WriteLine("AccessMDBConverter: Start Converting");

        sw.WriteLine("Start time: " + dateStr);
        sw.WriteLine("********************************************************************************************");
        Console.WriteLine("Start time: " + dateStr);
        Console.WriteLine("********************************************************************************************");

        try
        {
          // This is late-bound creation through a versioned ProgID, and any failure here is caught
          // below. That includes an unregistered ProgID, because GetTypeFromProgID then returns
          // null and CreateInstance throws.
          accAppComObj = (Microsoft.Office.Interop.Access.Application)Activator.CreateInstance(Type.GetTypeFromProgID("Access.Application.14"), true);
        }
        catch (System.Exception ex)
        {
          sw.WriteLine("AccessMDBConverter: Unable to start Access 2010 -> " + ex.ToString());
          Console.WriteLine("AccessMDBConverter: Unable to start Access 2010 -> " + ex.ToString());
          if (accAppComObj != null)
          {
            accAppComObj.Quit(AcQuitOption.acQuitSaveNone);
          }
          dateAndTime = DateTime.Now;
          dateStr = dateAndTime.ToLongDateString() + " -- " + dateAndTime.ToLongTimeString();
          sw.WriteLine("End time: " + dateStr);
          Console.WriteLine("End time: " + dateStr);
          sw.Close();
          return;
        }

        StreamReader sr = new StreamReader(catalogListPath);
        // Each line of the list is treated as one database path and is read until end of file.
        while (sr.Peek() > -1)
        {
          string dbPath = sr.ReadLine();
          Console.WriteLine("Converting:  " + dbPath);
          string dirName = Path.GetDirectoryName(dbPath) ?? "";
          string dbFileName = Path.GetFileNameWithoutExtension(dbPath);
          string extFileName = Path.GetExtension(dbPath);
          // For example, C:\db\sales.mdb gives C:\db\sales_new.mdb as the conversion target.
          string acc2010FileName = dbFileName + "_new" + extFileName;
          string acc2010Path = Path.Combine(dirName, acc2010FileName);

          // A missing source file is skipped. A leftover target from an earlier run is deleted
          // first; if it cannot be deleted, that database is skipped.
          if (!File.Exists(dbPath))
          {
            sw.WriteLine("File " + dbPath + " doesn't exist ");
            continue;
          }
          else if (File.Exists(acc2010Path))
          {
            try
            {
              File.Delete(acc2010Path);
            }
            catch (System.Exception ex)
            {
              sw.WriteLine("Can't delete new mdb-File " + acc2010Path);
              sw.WriteLine("Reason: " + ex.ToString());
              continue;
            }
          }
          try
          {
            accAppComObj.OpenCurrentDatabase(dbPath, false, "");
            Object fileFormat = accAppComObj.CurrentProject.FileFormat;
            int MinFileFormatForAcc2010 = (int)Microsoft.Office.Interop.Access.AcFileFormat.acFileFormatAccess2002; //10
            // Formats numerically at or above the target are logged as already converted and
            // closed without conversion.
            if ((int)fileFormat >= MinFileFormatForAcc2010)
            {
              sw.WriteLine("Converting " + dbPath + " already converted");
              accAppComObj.CloseCurrentDatabase();
              continue;
            }
            // The database is closed on this path as well, so no database is open in Access when
            // the conversion runs.
            accAppComObj.CloseCurrentDatabase();

            accAppComObj.ConvertAccessProject(dbPath, acc2010Path, Microsoft.Office.Interop.Access.AcFileFormat.acFileFormatAccess2002);
            // Success is judged only by whether the output file exists. The original is deleted
            // before the move, so if the move fails the converted copy stays under its "_new"
            // name.
            if (File.Exists(acc2010Path))
            {
              File.Delete(dbPath);
              try
              {
                File.Move(acc2010Path, dbPath);
                sw.WriteLine("Converting " + dbPath + " successfull");
                continue;
              }
              catch (System.Exception ex)
              {
                sw.WriteLine("Converting " + dbPath + " failed:" + ex.ToString());
                continue;
              }
            }
            else
            {
              sw.WriteLine("Converting " + dbPath + " failed");
              continue;
            }
          }
          catch (System.Exception ex)
          {
            // This catches COM and IO errors for the current database. The error is logged and the
            // loop goes on to the next path.
            sw.WriteLine("Converting " + dbPath + " failed: " + ex.ToString());
          }
        }
        sr.Close();

        if (accAppComObj != null)
        {
          // Quits without saving, so Access is never left prompting about unsaved objects.
          accAppComObj.Quit(AcQuitOption.acQuitSaveNone);
        }

        sw.WriteLine("AccessMDBConverter: Converting finished");
        Console.WriteLine("AccessMDBConverter: Converting finished");
        Console.WriteLine("For details take a look into: " + logPath);
        dateAndTime = DateTime.Now;
        dateStr = dateAndTime.ToLongDateString() + " -- " + dateAndTime.ToLongTimeString();
        sw.WriteLine("********************************************************************************************");
        sw.WriteLine("End time: " + dateStr);
        Console.WriteLine("********************************************************************************************");
        Console.WriteLine("End time: " + dateStr);
        // Closing the writer flushes the buffered log to disk.
        sw.Close();
      }
   }
}
