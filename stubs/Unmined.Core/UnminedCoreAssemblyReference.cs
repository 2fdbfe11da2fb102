// Plain stand-in for the maker's renderer library Unmined.Core: see README.md, "Stand-ins".
namespace Unmined.Core;

/// <summary>
/// Empty: creating one loads this assembly, so that its IdmEntity types are found.
/// </summary>
public class UnminedCoreAssemblyReference
{
}
