using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void AnyClickShakesTheCameraAndPlaysAClick_FirstRunSetsRandomSkills()
    {
        // On a first run the menu stores skill mode 2.
        Assert.Equal(2, PlayerPrefs.GetInt("skillMode"));
        Transform cam = GameObject.Find("Main Camera").transform;
        // Press and release over two frames, at a point on no button: any click counts.
        Input.mousePosition = new Vector3(7, 7);
        Input.Set(0, true);
        Host.Frame();
        Input.Set(0, false);
        Host.Frame();
        // The camera leaves its rest position of (0, 0, -10) and is back within 0.2 s.
        Assert.NotEqual(new Vector3(0, 0, -10), cam.position);
        Assert.Contains("[sound] click", output.ToString());
        Do("wait 0.2");
        Assert.Equal(new Vector3(0, 0, -10), cam.position);
    }

    [Fact]
    public void EachButtonOpensItsChildrenAndClosesTheOthers()
    {
        Do("click Play");
        Assert.True(Active("Local") && Active("Online"));
        Do("click Options");
        Assert.True(Active("AudioSlider") && Active("MusicSlider"));
        Assert.False(Active("Local") || Active("Online"));
        Do("click Briravia");
        Assert.True(Active("BriraviaText") && Active("URL"));
        Assert.False(Active("AudioSlider"));
        // A second click on the same button closes its children.
        Do("click Briravia");
        Assert.False(Active("BriraviaText") || Active("URL"));
    }

    [Fact]
    public void UrlButtonOpensItsAddressAndExitQuits()
    {
        Do("click Briravia", "click URL");
        Assert.Contains("[open] https://example.com/briravia", output.ToString());
        // Execute returns true while the game runs; Exit makes it return false and sets quit.
        Assert.True(Host.Execute("wait 0.1"));
        Assert.False(Host.Execute("click Exit"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SlidersSaveTheVolumesThatSoundsPlayAtAndStartWhereTheyWere()
    {
        // The music drag of 0.04 saves exactly 0, as the drag below zero does later.
        Do("click Options", "drag AudioSlider 0.5", "drag MusicSlider 0.04");
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("audioVolume"), 2);
        Assert.Equal(0f, PlayerPrefs.GetFloat("musicVolume"));
        Do("click Play");
        // Sounds print the saved volume to two decimals.
        Assert.Contains("at volume 0.50", output.ToString());

        Do("click Local", "press esc", "click Options");
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.Equal(0.5f, Find<AudioSlider>("AudioSlider").value, 2);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("audioVolume"), 2);
        Do("drag MusicSlider 0.8");
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("musicVolume"), 2);
        Do("drag MusicSlider -0.5");
        Assert.Equal(0f, PlayerPrefs.GetFloat("musicVolume"));
    }

    [Fact]
    public void PlayLocalLoadsTheFightOfflineAndPlayOnlineTheCharacterSelect()
    {
        Do("click Play", "click Online");
        Assert.Equal("select1", Application.loadedLevelName);
        Assert.False(NetworkHandler.instance.playOffline);
        Do("press esc");
        // Starts a fresh session the same way the constructor does.
        Engine.Reset();
        NetworkHandler.instance = null;
        Host.Start();
        Do("click Play", "click Local");
        Assert.Equal("main", Application.loadedLevelName);
        Assert.True(NetworkHandler.instance.playOffline);
        // Offline, the server component runs the fight and the client component on the same object
        // stays off.
        Assert.True(Server.enabled);
        Assert.False(Tagged<GameClient>("GameController").enabled);
    }
}
