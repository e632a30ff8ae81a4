/*
 * Finds a 7-Zip executable once and runs it as a child process to extract archives. extract
 * resolves and checks the executable, then builds arguments for execute, which starts the process,
 * drains its output and waits. A missing executable raises DllNotFoundException and other failures
 * raise SevenZipException.
 */
using System;
using System.IO;
using System.Diagnostics;
using Tools;
using System.Windows.Forms;

namespace AlraLio.Compression
{
    class SevenZipException : Exception
    {
        public SevenZipException() : base() { }
        public SevenZipException(string message) : base(message) { }
        public SevenZipException(string message, Exception innerException) : base(message, innerException) { }
    }

    static class SevenZipArchiver
    {
        private static ErrorIO log = new ErrorIO((int)Tools.ApplicationSystem.GroupID.TOOLS, (int)Tools.ApplicationSystem.ID.ZIP, Tools.Vortex.Collect); 

        private const string EXE_FILE_X86_32 = @"7zip\x86_32\7z.exe";
        private const string EXE_FILE_X86_64 = @"7zip\x86_64\7z.exe";

        private static string _7ZipExecutable = "";
        /// <summary>
        /// True once _Set7ZExecutable has stored a non-empty path, so path lookup and logging run
        /// once.
        /// </summary>
        private static bool _7ZExecutableWasSet => _7ZipExecutable != null && _7ZipExecutable != "";

        private static void _Set7ZExecutable()
        {
            if (_7ZExecutableWasSet) return;

	     string binaryPath = "";

            {
			
                // The 64-bit binary is chosen only when both OS and process are 64-bit; otherwise
                // the 32-bit one is used.
                if (Environment.Is64BitOperatingSystem)
                {
                    if(Environment.Is64BitProcess)
                    	binaryPath = EXE_FILE_X86_64;
                    else
                        binaryPath = EXE_FILE_X86_32;
                }
		        else
                    binaryPath = EXE_FILE_X86_32;
            }
			
		log.SetInfo("7zip : {0} ", binaryPath.ToString());	
	log.SetInfo("application path: ", Application.StartupPath);
	log.SetInfo("total path: ", Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory));
		_7ZipExecutable = Tools.AppSettings.GetLocalAppData(binaryPath);
        }

        private static void _CheckExecutable()
        {
            _Set7ZExecutable(); // Checks alternate paths for the 7zip exe files

            // Checked on every call, so a file removed after caching still raises this exception.
            if (!File.Exists(_7ZipExecutable)) throw new DllNotFoundException("Can't find 7-Zip executable.");
        }

        private static void execute(string args)
        {
            ProcessStartInfo primaryOp = new ProcessStartInfo();
            primaryOp.CreateNoWindow = false;
            primaryOp.UseShellExecute = false;
            primaryOp.RedirectStandardOutput = true;
            primaryOp.FileName = _7ZipExecutable;
            primaryOp.WindowStyle = ProcessWindowStyle.Hidden;
            primaryOp.Arguments = args;

            using (Process process = Process.Start(primaryOp))
            {
                using (StreamReader reader = process.StandardOutput)
                {
                    reader.ReadToEnd();  // Needed so output does not end up displayed in the Output panel
                }
                // Reading to the end comes first, because a child blocked on a full redirected
                // pipe would never exit.
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new SevenZipException($"7-Zip exited with code {process.ExitCode}.");
            }
        }

        public static void extract(string toExtract, string destinationFolder)
        {
            _CheckExecutable();

            // A missing archive is not an error; nothing happens.
            if (File.Exists(toExtract))
            {
                try
                {
                    // For C:\a.7z into C:\out this is e "C:\a.7z" -o"C:\out" -y; e drops stored
                    // folder paths, -y answers every prompt yes.
                    execute("e \"" + toExtract + "\" -o\"" + destinationFolder + "\" -y");
                }
                catch (DllNotFoundException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    // A nonzero exit from execute is wrapped again here.
                    throw new SevenZipException($"Error while extracting {toExtract}.", e);
                }
            }
        }
    }
}
