// Stand-in for the command of WiX v5's managed bootstrapper API: what the host read from its command line.
// Switches (with '/' or '-', any case): quiet, q, silent (no UI); passive (progress only); uninstall; install;
// layout [folder]; burn.runonce (resumed after a reboot); burn.arp (started from the installed-programs list).
using System.Text;

namespace WixToolset.BootstrapperApplicationApi;

public interface IBootstrapperCommand
{
    LaunchAction Action { get; }
    Display Display { get; }
    ResumeType Resume { get; }
    /// <summary>The command line after the program's own name, as it was typed.</summary>
    string CommandLine { get; }
    string? LayoutDirectory { get; }
}

public class BootstrapperCommand : IBootstrapperCommand
{
    public LaunchAction Action { get; private set; } = LaunchAction.Install;
    public Display Display { get; private set; } = Display.Full;
    public ResumeType Resume { get; private set; } = ResumeType.None;
    public string CommandLine { get; private set; } = string.Empty;
    public string? LayoutDirectory { get; private set; }

    /// <summary>
    /// Splits a command line as Windows does: blanks separate arguments except inside double quotes, quotes are
    /// dropped, 2n backslashes before a quote give n backslashes and 2n+1 give n and a literal quote, and other
    /// backslashes stay as they are. For example <c>a "b c" d\"e</c> gives a, b c and d"e.
    /// </summary>
    public static string[] ParseCommandLineToArgs(string commandLine)
    {
        var args = new List<string>();
        var current = new StringBuilder();
        bool inQuotes = false, inArgument = false;
        for (var i = 0; i < commandLine.Length; i++)
        {
            var c = commandLine[i];
            if (c == '\\')
            {
                var count = 0;
                while (i < commandLine.Length && commandLine[i] == '\\')
                {
                    count++;
                    i++;
                }
                if (i < commandLine.Length && commandLine[i] == '"')
                {
                    current.Append('\\', count / 2);
                    if (count % 2 == 1)
                    {
                        current.Append('"');
                    }
                    else
                    {
                        i--; // the quote opens or closes a quoted part
                    }
                }
                else
                {
                    current.Append('\\', count);
                    i--;
                }
                inArgument = true;
            }
            else if (c == '"')
            {
                // Two quotes inside a quoted part stand for one literal quote.
                if (inQuotes && i + 1 < commandLine.Length && commandLine[i + 1] == '"')
                {
                    current.Append('"');
                    i++;
                }
                else
                {
                    inQuotes = !inQuotes;
                }
                inArgument = true;
            }
            else if (!inQuotes && (c == ' ' || c == '\t'))
            {
                if (inArgument)
                {
                    args.Add(current.ToString());
                    current.Clear();
                    inArgument = false;
                }
            }
            else
            {
                current.Append(c);
                inArgument = true;
            }
        }
        if (inArgument)
        {
            args.Add(current.ToString());
        }
        return args.ToArray();
    }

    /// <summary>Reads a whole process command line; the program's own name (first, quoted or not) is skipped.</summary>
    internal static BootstrapperCommand FromProcessCommandLine(string processCommandLine)
    {
        var start = 0;
        if (processCommandLine.StartsWith('"'))
        {
            var closing = processCommandLine.IndexOf('"', 1);
            start = closing < 0 ? processCommandLine.Length : closing + 1;
        }
        while (start < processCommandLine.Length && processCommandLine[start] != ' ' && processCommandLine[start] != '\t')
        {
            start++;
        }

        var command = new BootstrapperCommand { CommandLine = processCommandLine[start..].Trim() };
        var args = ParseCommandLineToArgs(command.CommandLine);
        for (var i = 0; i < args.Length; i++)
        {
            if (args[i].Length < 2 || (args[i][0] != '/' && args[i][0] != '-'))
            {
                continue;
            }
            switch (args[i][1..].ToLowerInvariant())
            {
                case "quiet":
                case "q":
                case "silent":
                    command.Display = Display.None;
                    break;
                case "passive":
                    command.Display = Display.Passive;
                    break;
                case "uninstall":
                    command.Action = LaunchAction.Uninstall;
                    break;
                case "install":
                    command.Action = LaunchAction.Install;
                    break;
                case "layout":
                    command.Action = LaunchAction.Layout;
                    // The folder is optional: the next argument, unless it is another switch.
                    if (i + 1 < args.Length && !args[i + 1].StartsWith('/') && !args[i + 1].StartsWith('-'))
                    {
                        command.LayoutDirectory = Path.GetFullPath(args[++i]);
                    }
                    break;
                case "burn.runonce":
                    command.Resume = ResumeType.Reboot;
                    break;
                case "burn.arp":
                    command.Resume = ResumeType.Arp;
                    break;
            }
        }
        return command;
    }
}
