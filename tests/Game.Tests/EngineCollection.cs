using Xunit;

/// <summary>
/// Tests that run the engine stand-in in this process share its one world, so they run one at a
/// time; the tests that play the start each run it in a process of their own.
/// </summary>
[CollectionDefinition("Engine")]
public class EngineCollection
{
}
