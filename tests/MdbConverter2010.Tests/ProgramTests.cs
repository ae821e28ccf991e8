/*
 * Runs the built converter as a child process through the dotnet host, then checks that each early
 * stop prints its message to standard output and also writes it to the log beside the test
 * binaries. The cases are: no arguments, a catalog list path that doesn't exist, and a one-line
 * catalog list on a machine where Access can't start.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace MdbConverter2010.Tests
{
  public class ProgramTests
  {
    static string logPath = Path.Combine(AppContext.BaseDirectory, "AccessMDBConverter.log");

    static string Run(params string[] args)
    {
      // Clearing the log first means ReadLog sees only this run's text. File.Delete doesn't throw
      // when the file is absent.
      File.Delete(logPath);
      ProcessStartInfo start = new ProcessStartInfo("dotnet");
      start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "MdbConverter2010.dll"));
      foreach (string arg in args)
      {
        start.ArgumentList.Add(arg);
      }
      start.RedirectStandardOutput = true;
      Process process = Process.Start(start);
      // Reading all output before waiting keeps the child from blocking on a full output pipe.
      string output = process.StandardOutput.ReadToEnd();
      process.WaitForExit();
      return output;
    }

    static string ReadLog()
    {
      return File.ReadAllText(logPath);
    }

    static string NewFolder()
    {
      string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      return folder;
    }

    [Fact]
    public void StopsWithoutCatalogList()
    {
      string output = Run();
      Assert.Contains("Missing cataloglist, program stopped", output);
      Assert.Contains("Missing cataloglist, program stopped", ReadLog());
    }

    [Fact]
    public void StopsWhenCatalogListIsMissing()
    {
      // The random folder is new and empty, so catalog.txt is never there.
      string output = Run(Path.Combine(NewFolder(), "catalog.txt"));
      Assert.Contains("Cataloglist file doesn't exist", output);
      Assert.Contains("Cataloglist file doesn't exist", ReadLog());
    }

    [Fact]
    public void StopsWhenAccessCannotStart()
    {
      string folder = NewFolder();
      string catalogList = Path.Combine(folder, "catalog.txt");
      // The listed database doesn't have to exist, because the run is expected to stop when Access
      // fails to start.
      File.WriteAllText(catalogList, Path.Combine(folder, "old.mdb") + Environment.NewLine);
      string output = Run(catalogList);
      string log = ReadLog();
      foreach (string text in new[] { "Start Converting", "Start time", "Unable to start Access 2010", "End time" })
      {
        Assert.Contains(text, output);
        Assert.Contains(text, log);
      }
    }
  }
}
