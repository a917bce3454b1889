/*
 * Plays the world map scene through Host commands and inspects the resulting objects: point
 * markers, player movement along paths, the level info panel, opening a level, the cursor, the
 * drop shadow, water and the event manager. Most tests call Arrive, which starts the map and runs
 * enough frames for the player to reach the saved point before any input is sent. Saves are read
 * and written as XML in the 1.save file inside the folder that Play.Reset returns.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapTests
{
    static levelSelectScript Map => Engine.Find<levelSelectScript>();
    static levelSelectInfoScreen Panel => Engine.Find<uiWorldMap>().levelSelectInfoScreen;
    /// <summary>
    /// Markers are read as the children of containerPoints, in child order, so the first assertion
    /// below also checks that order.
    /// </summary>
    static mapPointScript[] Points() => Map.containerPoints.transform.Cast<Transform>().Select(t => t.GetComponent<mapPointScript>()).ToArray();
    /// <summary>
    /// Positions are compared rounded to whole units, so small fractions left by the movement do
    /// not fail the checks.
    /// </summary>
    static Vector3 Rounded(Vector3 v) => new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));

    // Starts the map and lets the player reach the saved point.
    static void Arrive(string world = "default")
    {
        Host.Start("map", world: world);
        Host.Run("frames 40");
    }

    static SaveDataClass ReadSave(string folder)
    {
        // The stream is disposed before returning, so the file is free for the next read or write
        // in the same test.
        using var stream = File.OpenRead(Path.Combine(folder, "1.save"));
        return (SaveDataClass)new XmlSerializer(typeof(SaveDataClass)).Deserialize(stream);
    }

    [Fact]
    public void MarkersForEveryPoint_LevelPointsMarked_PlayerAtSavedPointWithItsLevel()
    {
        Play.Reset();
        Arrive();

        mapPointScript[] points = Points();
        // A fresh save's point 1 is the meadow marker, index 102, at (0,1,10). The player is
        // expected there, and the panel shows that marker's level.
        Assert.Equal(new[] { 101, 102, 103, 104, 201, 202 }, points.Select(p => p.index));
        mapPointScript canyon = points.Single(p => p.index == 201);
        Assert.Equal(new Vector3(20, 1, 10), canyon.transform.position);
        Assert.Equal("level", canyon.baseObject.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal("Canyon", canyon.labelIndex.text);
        Assert.Equal("point", points[0].baseObject.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal(new Vector3(0, 1, 10), Rounded(Map.transform.position));
        Assert.Equal("Meadow", Panel.textLevelTitle.text);
    }

    [Fact]
    public void KeysMoveAlongPaths_MarkersAndPanelFollow_CameraAngleReset()
    {
        string folder = Play.Reset();
        // The save is written before Arrive, so the map starts from it. Level 2 is expected to be
        // the Canyon level whose best and run count the panel shows.
        var save = new SaveDataClass { versionNumber = 1, indexPointCurrent = 1 };
        save.levelProgress.Add(new SaveDataLevelElement { levelid = 2, numRuns = 4, personalBest = 12.3456f });
        using (var stream = File.Create(Path.Combine(folder, "1.save"))) new XmlSerializer(typeof(SaveDataClass)).Serialize(stream, save);
        Arrive();
        Quaternion start = Map.camera.transform.rotation;
        Map.camera.transform.rotation = Quaternion.Euler(50, 20, 0);

        // From the meadow, D follows the rightward path to the canyon point at (20,1,10).
        Host.Run("key D");
        Host.Run("frames 40");

        Assert.Equal(new Vector3(20, 1, 10), Rounded(Map.transform.position));
        Assert.Equal("PlayerRight", Map.cube.GetComponent<Animation>().clip);
        Assert.Equal(start, Map.camera.transform.rotation);
        // The personal best of 12.3456 is shown rounded to three decimals, 12.346.
        Assert.Equal(("Canyon", "12.346", "4"), (Panel.textLevelTitle.text, Panel.textPersonalBest.text, Panel.textNumRuns.text));
        Assert.True(Panel.playerInfo.activeSelf);
        // At the canyon point, the +Z and -X markers are expected on and the -Z and +X markers
        // off.
        Assert.Equal(new[] { true, true, false, false }, new[] { Map.markerPosZ, Map.markerNegX, Map.markerNegZ, Map.markerPosX }.Select(m => m.activeSelf));
    }

    [Fact]
    public void PointWithoutLevelHidesPanel_NoMoveWhereThePathIsZero()
    {
        Play.Reset();
        Arrive();

        Host.Run("key A");
        Host.Run("frames 40");
        // A moves to (-10,1,10). That point has no level, so the panel is hidden.
        Assert.Equal(new Vector3(-10, 1, 10), Rounded(Map.transform.position));
        Assert.False(Panel.gameObject.activeSelf);
        Assert.Equal("PlayerLeft", Map.cube.GetComponent<Animation>().clip);

        Host.Run("key A");
        Host.Run("frames 40");
        // The second A finds a zero path on that side, so the player stays put.
        Assert.Equal(new Vector3(-10, 1, 10), Rounded(Map.transform.position));
    }

    [Fact]
    public void KeysRemappedToTheCameraQuadrant()
    {
        Play.Reset();
        Arrive();
        // With the camera turned 90 degrees, W acts as the rightward key, so the player reaches
        // the canyon point and plays PlayerRight.
        Map.camera.transform.rotation = Quaternion.Euler(50, 90, 0);

        Host.Run("key W");
        Host.Run("frames 40");

        Assert.Equal(new Vector3(20, 1, 10), Rounded(Map.transform.position));
        Assert.Equal("PlayerRight", Map.cube.GetComponent<Animation>().clip);
    }

    [Fact]
    public void SpaceOnLevel_OpensHole_SinksCube_SavesPointAndLevel_LoadsItsScene()
    {
        string folder = Play.Reset();
        Arrive();
        string loaded = null;
        // The scene table maps "sss" to a callback, so the test records the load instead of
        // switching scenes.
        SceneManager.scenes["sss"] = () => loaded = "sss";
        levelSelectScript map = Map;
        mapPointScript meadow = Points().Single(p => p.index == 102);

        Host.Run("key Space");
        Host.Run("frames 20");
        // Twenty frames after Space, the marker's base target is raised to 0.7 and the marker is
        // scaled to 3. Sixty frames later the target is back at 0.
        Assert.Equal(0.7f, meadow.baseTarg.z);
        Assert.Equal(3f, meadow.transform.localScale.x);
        Host.Run("frames 60");

        Assert.Equal("meadow", SettingsScript.Instance.activePreset.name);
        Assert.Equal(0f, meadow.baseTarg.z);
        // The cube has sunk more than one unit below the player transform by the time the scene
        // loads.
        Assert.True(map.cube.transform.position.y < map.transform.position.y - 1);
        SaveDataClass save = ReadSave(folder);
        Assert.Equal((1, 1), (save.indexPointCurrent, save.indexLevelCurrent));
        Assert.Equal("sss", loaded);
    }

    [Fact]
    public void KeysWhileTheLevelOpens_NeitherMoveNorOpenItAgain()
    {
        string folder = Play.Reset();
        Arrive();
        int loads = 0;
        SceneManager.scenes["sss"] = () => loads++;

        Host.Run("key Space");
        Host.Run("frames 5");
        // These presses come while the level is already opening. The position check and the single
        // load show that both are ignored.
        Host.Run("key Space");
        Host.Run("key A");
        Host.Run("frames 30");
        Assert.Equal(new Vector3(0, 1, 10), Rounded(Map.transform.position));
        Host.Run("frames 60");

        Assert.Equal(1, loads);
        SaveDataClass save = ReadSave(folder);
        Assert.Equal((1, 1), (save.indexPointCurrent, save.indexLevelCurrent));
    }

    [Fact]
    public void LevelWhosePresetIsMissing_StaysOnMap()
    {
        string folder = Play.Reset();
        Arrive();
        string loaded = null;
        SceneManager.scenes["sss"] = () => loaded = "sss";

        Host.Run("key W");
        Host.Run("frames 40");
        Assert.Equal("Summit", Panel.textLevelTitle.text);
        // Summit's preset is absent, so Space neither loads a scene nor moves the cube vertically,
        // and the save keeps level 0.
        Host.Run("key Space");
        Host.Run("frames 100");

        Assert.Null(loaded);
        Assert.Equal(0f, Map.verticalMovement);
        Assert.Equal(0, ReadSave(folder).indexLevelCurrent);
    }

    [Fact]
    public void EscapeTogglesTheCursor()
    {
        Play.Reset();
        Arrive();
        Assert.Equal((CursorLockMode.Confined, false), (Cursor.lockState, Cursor.visible));

        // From the confined, hidden start, this command leaves the cursor free and visible, and
        // one more Escape confines and hides it again.
        Host.Run("key Escape 3");
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));

        Host.Run("key Escape");
        Assert.Equal((CursorLockMode.Confined, false), (Cursor.lockState, Cursor.visible));
    }

    [Fact]
    public void LevelPanelEasesToTheCameraAndScalesWithItsFov()
    {
        Play.Reset();
        Arrive();
        // Only the field of view is changed. The panel's distance of 80 and its scale of 2 after
        // sixty frames are the values expected for a target of 70.
        Engine.Find<cameraWorldMap>().targetFOV = 70f;

        Host.Run("frames 60");

        Transform camera = Camera.main.transform;
        Vector3 target = camera.position + camera.forward * Panel.targetDist;
        Assert.Equal(80f, Panel.targetDist);
        Assert.Equal(target.z, Panel.transform.position.z, 0.01f);
        // The panel eases toward the point targetDist ahead of the camera on z, while its height
        // follows the player.
        Assert.Equal(Map.transform.position.y, Panel.transform.position.y);
        Assert.Equal(2f, Panel.transform.localScale.x, 0.01f);
    }

    [Fact]
    public void DropShadowStaysUnderThePlayerAndGrowsWithHeight()
    {
        Play.Reset();
        Host.Start("map");

        Host.Run("frames 1");

        Transform shadow = Engine.Find<dropShadowScript>().transform;
        Vector3 player = Map.transform.position;
        Assert.Equal(new Vector3(player.x, 0.6f, player.z), shadow.position);
        // Worked example: the player is above 2.4, so player.y / 4 exceeds the 0.6 floor. At a
        // height of 4 the plane scale would be 1 / 5 = 0.2, and at 8 or more it stays at 2 / 5.
        Assert.Equal(Mathf.Clamp(player.y / 4f, 0.6f, 2f) / 5f, Engine.Find<dropShadowScript>().plane.transform.localScale.x);
        Assert.True(player.y > 2.4f);
    }

    [Fact]
    public void WaterScrollsAndBobsWithinItsBounds()
    {
        Play.Reset();
        Host.Start("map");

        Host.Run("frames 300");

        levelSelectWater[] water = Engine.objects.Select(o => o.GetComponent<levelSelectWater>()).Where(w => w != null).ToArray();
        // After 300 frames, every water object is within -3 to 6 in height and at least one has
        // left 0. Their texture offsets have all scrolled to about 5.
        Assert.All(water, w => Assert.InRange(w.transform.position.y, -3f, 6f));
        Assert.Contains(water, w => w.transform.position.y != 0f);
        Assert.All(water, w => Assert.Equal(5f, w.GetComponent<Renderer>().material.offset.x, 0.05f));
    }

    [Fact]
    public void EventManagerHoldsEventsToSubscribeTo()
    {
        Play.Reset();
        Host.Start("map");
        eventManager events = Engine.Find<eventManager>();
        int heard = 0;

        events.onPlayerHitGround.AddListener(() => heard++);
        events.onPhaseChange.AddListener(() => heard += 10);
        events.onPlayerHitGround.Invoke();
        events.onPhaseChange.Invoke();

        // 1 + 10 = 11 shows that each event ran only its own listener, once.
        Assert.Equal(11, heard);
    }
}
