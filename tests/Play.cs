using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine and the singletons are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>
    /// Clears what a previous test left in play and gives it a new, empty persistentDataPath.
    /// </summary>
    public static string Reset()
    {
        Engine.objects.Clear();
        SceneManager.scenes.Clear();
        typeof(dataManager).GetProperty("Instance").SetValue(null, null);
        typeof(SettingsScript).GetProperty("Instance").SetValue(null, null);
        return Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    }

    public static string Output(System.Action act)
    {
        var original = System.Console.Out;
        var output = new StringWriter();
        System.Console.SetOut(output);
        try {
            act();
        } finally {
            System.Console.SetOut(original);
        }
        return output.ToString();
    }
}
