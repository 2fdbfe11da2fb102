namespace Unmined.Cmd;

using CommandLine;

/// <summary>
/// Keeps the parser treating its input as verb-based even though each module defines only one real
/// verb.
/// </summary>
[Verb("dummy", false, Hidden = true)]
public class DummyOptions
{
    // Dummy verb, used to prevent CommandLine verbs from being condensed into a single parameter when only one verb is defined
}
