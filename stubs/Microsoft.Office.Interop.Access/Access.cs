// A replacement for Office's Access interop assembly, holding only what src/Program.cs uses, so
// that the program builds where Office isn't installed. No class here implements Application:
// the program reaches Access only by COM activation of its ProgID.
namespace Microsoft.Office.Interop.Access
{
  public enum AcFileFormat
  {
    acFileFormatAccess2002 = 10
  }

  public enum AcQuitOption
  {
    acQuitSaveNone
  }

  public interface CurrentProject
  {
    AcFileFormat FileFormat { get; }
  }

  public interface Application
  {
    CurrentProject CurrentProject { get; }
    void OpenCurrentDatabase(string filepath, bool exclusive, string password);
    void CloseCurrentDatabase();
    void ConvertAccessProject(string sourceFilename, string destinationFilename, AcFileFormat destinationFileFormat);
    void Quit(AcQuitOption option);
  }
}
