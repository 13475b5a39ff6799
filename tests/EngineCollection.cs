using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests that run the engine stand-in inside the test process share its static state, so they
    /// run one at a time, each after Engine.Reset().
    /// </summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }
}
