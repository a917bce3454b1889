/*
 * Drives the dataManager singleton through Host scene runs and checks what it exposes afterwards.
 * Each test starts with Play.Reset, which empties the save folder and drops any earlier instance.
 * Host.Start then opens a scene and Host.Run sends commands. Covered are which copy survives a
 * scene change, the default world, controls and save, commented JSON with area offsets, a bad key
 * name, and player files loaded from the data folder.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void FirstDataManagerSurvivesSceneLoads_LaterCopyDestroysItself()
    {
        Play.Reset();
        Host.Start("intro");
        dataManager first = dataManager.Instance;

        Host.Run("scene menu");
        // A second dataManager is created after the menu scene. The expected result is that the
        // first instance stays and the copy's GameObject leaves Engine.objects.
        Engine.Load(() => new GameObject("copy").AddComponent<dataManager>());

        Assert.Same(first, dataManager.Instance);
        Assert.Contains(first.gameObject, Engine.objects);
        Assert.DoesNotContain(Engine.objects, o => o.name == "copy");
    }

    [Fact]
    public void DefaultData_ShiftsPointsMapsControls_CreatesSaveThenLoadsIt()
    {
        string folder = Play.Reset();
        Host.Start("intro");
        dataManager data = dataManager.Instance;

        PointClass point = data.worldObject.points.Find(p => p.index == 201);
        Assert.Equal(new Vector3(20, 1, 10), point.location);
        Assert.Equal(KeyCode.W, data.controlsDict["keyUp"]);
        Assert.Equal(KeyCode.Escape, data.controlsDict["keyEscapeButton"]);
        // With an empty folder, a fresh save starts at point 1 with zero runs and is written out
        // as 1.save.
        Assert.Equal(("fresh", 1, 0), (data.activeSave.status, data.activeSave.indexPointCurrent, data.activeSave.runCount));
        Assert.True(File.Exists(Path.Combine(folder, "1.save")));

        // Loading the defaults again marks the save as loaded and raises runCount from 0 to 1.
        data.LoadGameData("default", "default", "default");

        Assert.Equal(("loaded", 1, 1), (data.activeSave.status, data.activeSave.indexPointCurrent, data.activeSave.runCount));
    }

    [Fact]
    public void RawJson_CommentsStripped_AreaFromIndexWithoutLastTwoDigits()
    {
        Play.Reset();
        string world = @"{ ""worldName"": ""w"", // a comment
            ""areaCodes"": [{""code"": ""0"", ""offset"": {""x"": 0, ""y"": 3, ""z"": 0}},
                            {""code"": ""05"", ""offset"": {""x"": 5, ""y"": 0, ""z"": 0}},
                            {""code"": ""12"", ""offset"": {""x"": 0, ""y"": 0, ""z"": 7}}],
            // points
            ""points"": [{""index"": 501, ""location"": {""x"": 1, ""y"": 1, ""z"": 1}, ""paths"": [0, 0, 0, 0]},
                         {""index"": 1203, ""location"": {""x"": 1, ""y"": 1, ""z"": 1}, ""paths"": [0, 0, 0, 0]},
                         {""index"": 7, ""location"": {""x"": 1, ""y"": 1, ""z"": 1}, ""paths"": [0, 0, 0, 0]}],
            ""levels"": [] }";

        Host.Start("intro", world: world);

        // Worked example: 501 without its last two digits is area 5, which matches code "05", so
        // offset (5,0,0) turns (1,1,1) into (6,1,1). Likewise 1203 gives area 12 and adds (0,0,7),
        // and 7 gives area 0 and adds (0,3,0).
        Assert.Equal(new Vector3(6, 1, 1), dataManager.Instance.worldObject.points[0].location);
        Assert.Equal(new Vector3(1, 1, 8), dataManager.Instance.worldObject.points[1].location);
        Assert.Equal(new Vector3(1, 4, 1), dataManager.Instance.worldObject.points[2].location);
    }

    [Fact]
    public void KeyNameMissingFromKeyCodes_Throws()
    {
        Play.Reset();
        Host.Start("intro");

        // Tab is not in the key code table, so the lookup throws rather than skipping the entry.
        Assert.Throws<KeyNotFoundException>(() => dataManager.Instance.LoadGameData(@"{""keyUp"": ""Tab""}", "default", "default"));
    }

    [Fact]
    public void PlayerJsonFile_LoadedFromDataFolder_StatusShowsFile_MissingFileOnlyWarns()
    {
        string folder = Play.Reset();
        // The player file is the shipped controls with W replaced by I, so keyUp must read back as
        // KeyCode.I.
        File.WriteAllText(Path.Combine(folder, "mine.json"), File.ReadAllText("data/controls.json").Replace("\"W\"", "\"I\""));
        File.WriteAllText(Path.Combine(folder, "hard.json"), @"{""presetGroupName"": ""hard"", ""presets"": [{""name"": ""x""}]}");
        Host.Start("menu");

        // The name is given without an extension and still finds mine.json, as the status line
        // shows.
        Host.Run("load controls mine");
        Host.Run("load preset hard.json");
        // A missing file only prints a warning, and the level status text stays null.
        string output = Play.Output(() => Host.Run("load world nothere"));

        Assert.Equal(KeyCode.I, dataManager.Instance.controlsDict["keyUp"]);
        Assert.Equal("CONTROLS DATA: mine.json", dataManager.Instance.textControlsStatus.text);
        Assert.Equal("hard", dataManager.Instance.presetObject.presetGroupName);
        Assert.Equal("PRESET DATA: hard.json", dataManager.Instance.textPresetStatus.text);
        Assert.Contains("NOT found", output);
        Assert.Null(dataManager.Instance.textLevelStatus.text);
    }
}
