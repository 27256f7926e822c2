namespace Subassembly
{
    using System.Collections.Generic;
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    using System.IO;

    //This is the proxy class, which load subassembly dll during runtime and check whether 
    //The dll is latest from the xml export from Subassembly Composer
    internal class RStO12_Tafel_4_Zeile_2_V2020_1
    {
        #region Proxy code

        private static object _subassemblyProxy = null;
        private static MethodInfo _DrawMethod = null;
        private static MethodInfo _GetLogicalNamesMethod = null;
        private static MethodInfo _GetInputParametersMethod = null;
        private static MethodInfo _GetOutputParametersMethod = null;

        /// <summary>
        /// Runs once per application domain, before the first instance of this class is used.
        /// </summary>
        static RStO12_Tafel_4_Zeile_2_V2020_1()
        {
            //use current dir of the subassembly dll to find the possible newer version of dll.
            string dllLoadPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            //Use the main dll name to avoid potential conflict with other subassembly dlls, to create a proxy dll name
            string dllFile = Path.Combine(dllLoadPath, "03adbe57cc094eedba2c451bf848cf42" + "_Proxy.dll");

            //use the composer build-in subassembly proxy template to compile a proxy dll file with real subassembly dll
            string exeFileDir = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            string templateFileName = Path.Combine(exeFileDir, "ProxyDllTemplate.tpl");

            bool needRecreate = false;
            if (!File.Exists(dllFile))
                needRecreate = true;
            else
            {
                if (File.Exists(templateFileName))
                {
                    //use the template and main dll write time to compare. 
                    DateTime dllTime = File.GetLastWriteTime(dllFile);
                    DateTime templateTime = File.GetLastWriteTime(templateFileName);
                    // Rebuild only when the template is strictly newer; equal timestamps keep the
                    // existing proxy dll.
                    if (dllTime < templateTime)
                        needRecreate = true;
                }
                else //if there isn't a template.tpl, don't try to recreate
                {
                }
            }

            if (needRecreate)
            {
                // Reached either because the dll is missing or because the template is newer; if
                // the dll is missing and there is no template, this read throws inside the static
                // constructor.
                string templateCode = System.IO.File.ReadAllText(templateFileName);

                string newCode = templateCode.Replace("%SubassemblyClassName_Proxy%", "RStO12_Tafel_4_Zeile_2_V2020_1");
                newCode = newCode.Replace("%XamlFileName_Proxy%", "03adbe57cc094eedba2c451bf848cf42");
                newCode = newCode.Replace("%Version_Proxy%", "13.0.1361.0");

                string cSharpLib = "Microsoft.CSharp.dll";
                string systemLib = "System.dll";
                var libs = new List<string>();
                var formLib = "System.Windows.Forms.dll";
                libs.Add(formLib);
                libs.Add(cSharpLib);
                libs.Add(systemLib);
                string[] importedLibraries = libs.ToArray();

                // Delete the old dll before compiling so the compiler writes a fresh file at the
                // same path; this throws if the dll is still loaded or locked.
                if (File.Exists(dllFile))
                    File.Delete(dllFile);

                CompileCodes(newCode, importedLibraries, dllFile);
            }

            //initialize methods
            InitializeMethods(dllFile);
        }

        private static void InitializeMethods(string dllFile)
        {
            // Load or reflection failures escape the static constructor with their cause attached.
            try
            {
                Assembly assembly = Assembly.LoadFrom(dllFile);

                //initialize the methods
                Type subassemblyProxyType = assembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.RStO12_Tafel_4_Zeile_2_V2020_1", true);
                // GetMethod returns null when a name is missing from the compiled type, so each
                // method can be absent on its own.
                _DrawMethod = subassemblyProxyType.GetMethod("Draw");
                _GetLogicalNamesMethod = subassemblyProxyType.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = subassemblyProxyType.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = subassemblyProxyType.GetMethod("GetOutputParameters");

                _subassemblyProxy = Activator.CreateInstance(subassemblyProxyType);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Failed to load the proxy dll " + dllFile + "!", ex);
            }
        }

        private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
        {
            // The third argument asks for debug information alongside the dll.
            System.CodeDom.Compiler.CompilerParameters parameters = new System.CodeDom.Compiler.CompilerParameters(assembliesReferenced, outputDLLPath, true);
            parameters.GenerateExecutable = false;

            using (Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider())
            {
                System.CodeDom.Compiler.CompilerResults results = provider.CompileAssemblyFromSource(parameters, new string[] { sourceCodes });

                if (results.Errors.HasErrors)
                {
                    // An exception thrown here escapes the static constructor, so any later use of
                    // this class fails with a type initialization error.
                    throw new ApplicationException("Failed to compile assembly from source!" + results.Errors.ToString());
                }
            }
        }

        #endregion

        //Declaration of the methods on the new proxy object
        public void Draw()
        {
            // The result is discarded and arguments are never passed, so the proxy methods must
            // take no parameters.
            _DrawMethod.Invoke(_subassemblyProxy, null);
        }

        public void GetLogicalNames()
        {
            _GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
        }

        public void GetOutputParameters()
        {
            _GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
        }

        public void GetInputParameters()
        {
            _GetInputParametersMethod.Invoke(_subassemblyProxy, null);
        }
    }
}
