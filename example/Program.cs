namespace Host
{
    using System;
    using System.Reflection;

    // Does the CAD host's part: loads the subassembly dll, creates the class by name and calls it.
    internal static class Program
    {
        private static void Main()
        {
            Assembly assembly = Assembly.Load("03adbe57cc094eedba2c451bf848cf42");
            Type type = assembly.GetType("Subassembly.RStO12_Tafel_4_Zeile_2_V2020_1", true);
            object subassembly = Activator.CreateInstance(type, true);
            foreach (string method in new[] { "GetLogicalNames", "GetInputParameters", "GetOutputParameters", "Draw" })
            {
                type.GetMethod(method).Invoke(subassembly, null);
            }
        }
    }
}
