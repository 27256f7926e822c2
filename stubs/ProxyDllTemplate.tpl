// Stand-in for the proxy template that the CAD host keeps beside its exe; the host is not rebuilt.
// Each method prints its own name and the three values the subassembly class fills in.
namespace Autodesk.SubassemblyComposer.CivilRuntime
{
    using System;

    public class %SubassemblyClassName_Proxy%
    {
        public void Draw()
        {
            Print("Draw");
        }

        public void GetLogicalNames()
        {
            Print("GetLogicalNames");
        }

        public void GetInputParameters()
        {
            Print("GetInputParameters");
        }

        public void GetOutputParameters()
        {
            Print("GetOutputParameters");
        }

        private static void Print(string method)
        {
            Console.WriteLine(method + " %SubassemblyClassName_Proxy% %XamlFileName_Proxy% %Version_Proxy%");
        }
    }
}
