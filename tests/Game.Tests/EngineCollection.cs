using Xunit;

/// <summary>
/// Tests that run the engine stand-in in this process share its one world, so they run one at a
/// time; the tests that play the start each run it in an assembly context of their own (GameSession).
/// </summary>
[CollectionDefinition("Engine")]
public class EngineCollection
{
}
