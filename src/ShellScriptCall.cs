using System.Diagnostics;
using System.IO;
using UnityEngine;

public class ShellScriptCall 
{
    protected static readonly string shellScriptFile = "TempShellScript.sh";

    protected static Process process;

    public static void RunShellCommand(string command)
    {
        process = new Process();

        process.StartInfo.FileName = "/bin/zsh";

        process.StartInfo.Arguments = "-c \" " + command + " \"";

        process.StartInfo.UseShellExecute = false;

        process.StartInfo.RedirectStandardOutput = true;

        process.Start();

        // The output is read to its end and the command waited for, so a full pipe never blocks it,
        // the process is released, and a following command (the terminal's) finds this one done.
        process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        process.Dispose();

        process = null;
    }

    public static void RunShellCommandInSeparatedTerminal(string command)
    {
        using (StreamWriter shellScript = new StreamWriter(ShellScriptCall.shellScriptFile))
        {
            shellScript.WriteLine(command);
        }

        RunShellCommand("chmod +xguo " + shellScriptFile);

        // The script path is relative, so the same working directory as the write is assumed.
        RunShellCommand("open -a \"Terminal\" ./" + shellScriptFile);
    }

    public static string GetEscapedString(string toEscapedString)
    {
        string result = toEscapedString;
        for (int i = 0; i < result.Length;)
        {
            // Puts a backslash before every character, e.g. "ab" becomes "\a\b". i steps by 2 to
            // pass the inserted backslash.
            result = result.Insert(i, "\\");
            i += 2;
        }
        return result;
    }
}
