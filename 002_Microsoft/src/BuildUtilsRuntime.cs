/*
 * Runs an external program synchronously and returns its standard output. If the exit code is
 * non-zero it throws an exception holding stdout, the exit code and stderr. The working directory
 * defaults to the parent of Application.dataPath.
 */
using System;
using System.Diagnostics;
using IO = System.IO;

public class BuildUtilsRuntime {
	private static readonly AGLog<BuildUtilsRuntime> Log = new AGLog<BuildUtilsRuntime>();

	public static string RunCommand(string tool, string args, string workingDirectory = null) {
		if (workingDirectory == null) {
			workingDirectory = IO.Path.Combine(UnityEngine.Application.dataPath, "..");
		}
		var startInfo = new ProcessStartInfo() {
			FileName = tool,
			Arguments = args,
			WorkingDirectory = workingDirectory,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			CreateNoWindow = true,
		};
		using (var process = Process.Start(startInfo)) {
			// Stderr is read asynchronously while stdout is read to the end, so neither redirected
			// pipe can fill and stall the child process.
			var errorTask = process.StandardError.ReadToEndAsync();
			var output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			if (process.ExitCode != 0) {
				throw new Exception($"Failed running command:\"{startInfo.FileName}\" {startInfo.Arguments}.\n Stdout: \"{output}\"\nexitCode:{process.ExitCode}\nErrorStream:{errorTask.Result}");
			}
			return output;
		}
	}
}
