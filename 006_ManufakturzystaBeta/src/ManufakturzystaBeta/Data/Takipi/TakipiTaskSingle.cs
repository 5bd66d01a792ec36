/*
 * Runs one TaKIPI tagging job: Run passes Input to the tool's Parse and, when Parse returns the
 * path of an existing file, moves that file to Output, setting Status before and after.
 */
using System.Windows.Forms;
using System.IO;
using LibManufakturzysta.Text;
using LibManufakturzysta.Tools;

namespace ManufakturzystaBeta.Data.Takipi
{
  class TakipiTaskSingle : TakipiTask
  {
    private string input;
    public string Input
    {
      get
      {
        return input;
      }
      set
      {
        input = value;
      }
    }

    private string output;
    public string Output
    {
      get
      {
        return output;
      }
      set
      {
        output = value;
      }
    }

    public override string GetType()
    {
      return "pojedyńczy";
    }

    public override string GetInput()
    {
      return Input;
    }

    public override string GetOutput()
    {
      return Output;
    }

    public override void Run()
    {
      Status = "rozpoczęto...";
      TaKIPI taggerTool = new TaKIPI();
      // PathToExe is static, so this sets the executable for every TaKIPI instance, ahead of the
      // Parse call.
      TaKIPI.PathToExe = Configuration.TakipiFileName;
      string takipiOutput = taggerTool.Parse( Input );
      if( File.Exists( takipiOutput ) )
      {
        // File.Copy without the overwrite flag throws when Output already exists, so the old file
        // is deleted first.
        if( File.Exists( Output ) ) File.Delete( Output );
        File.Copy( takipiOutput, Output );
        File.Delete( takipiOutput );
      }
      Status = "gotowe";
    }
  }
}
