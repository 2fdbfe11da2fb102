/*
 * Contract for a command-line module: name, description and an exit-code-returning entry point.
 */
using System.Threading.Tasks;

namespace Unmined.Cmd;
public interface IModule
{
    string ModuleName { get; }

    string ModuleDescription { get; }

    Task<int> RunAsync(string[] args);
}
