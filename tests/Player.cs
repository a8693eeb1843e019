using Xunit;

/// <summary>The stand-in holds one player: tests that use it run one at a time.</summary>
[CollectionDefinition("player", DisableParallelization = true)]
public class PlayerCollection { }
