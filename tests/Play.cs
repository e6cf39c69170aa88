using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    /// <summary>Loads a level as the example does ("level2" or "level2 phone") and carries out the
    /// commands, separated by ';', as typed.</summary>
    protected static Level Start(string level, string commands = "")
    {
        string[] words = level.Split(' ');
        Level started = new Level(words[0], words.Length > 1);
        return Do(started, commands);
    }

    protected static Level Do(Level level, string commands)
    {
        foreach (string command in commands.Split(';'))
            if (command.Trim().Length > 0)
                level.Do(command.Trim());
        return level;
    }
}
