using System.IO;
using System.Linq;
using EllaLor;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The title as the start builds it: sign-in, naming a new player on the server stand-in, finding it again.
public class TitleTests
{
    // A fresh Main scene; keepData starts on the records of the previous run.
    internal static void StartTitle(bool keepData = false)
    {
        Engine.Reset();
        if (!keepData)
        {
            // A new random folder per run gives each test an empty records file and empty prefs.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "doona-title-" + Path.GetRandomFileName());
        }
        // TextWriter.Null discards the printed output; the tests read the screen through
        // TypedConsole.Screen instead.
        TypedConsole.output = TextWriter.Null;
        Program.RegisterScenes();
        Engine.LoadScene("Main");
        // Runs settleSeconds of simulated time so the scene's start-up finishes before the first
        // typed command.
        Engine.Run(TypedConsole.settleSeconds);
    }

    internal static void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            TypedConsole.Execute(line);
        }
    }

    private static MainUIManager Title()
    {
        return GameObject.FindGameObjectWithTag("MainManager").GetComponent<MainManager>().mum;
    }

    private static JObject ServerRecords()
    {
        string path = Path.Combine(Application.persistentDataPath, GameServer.Lambda.fileName);
        // Before the first write there is no file, so this gives an empty Players array and a
        // count of zero.
        return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject { ["Players"] = new JArray() };
    }

    [Theory]
    [InlineData("button_facebooklogin")]
    [InlineData("button_googlelogin")]
    public void SigningInReachesTheNewPlayerPanel(string loginButton)
    {
        StartTitle();
        Assert.Contains("[" + loginButton + "]", TypedConsole.Screen());

        Type("click " + loginButton);

        Assert.Contains("[button_playerconfirm]", TypedConsole.Screen());
        Assert.DoesNotContain("[" + loginButton + "]", TypedConsole.Screen());
        // After sign-in the processing overlay must be hidden as well as the login button gone.
        Assert.False(Title().processingOverUI.gameObject.activeSelf);
    }

    [Fact]
    public void BadNamesAreRefusedWithAToastAndRed()
    {
        StartTitle();
        // Confirming with no name shows a toast and turns the placeholder red.
        Type("click button_facebooklogin", "click button_playerconfirm");
        Assert.Contains("text_toast: Enter a player name.", TypedConsole.Screen());
        Assert.Equal(Color.red, Title().text_newplayernameplaceholder.color);

        // "A" has 1 character and "Abcdefghijklm" has 13, one past each end of the 2 to 12 range.
        foreach (string name in new[] { "A", "Abcdefghijklm" })
        {
            Type("wait 3", "type input_playername " + name);
            // Typing a new name turns the text white again before the next refusal makes it red.
            Assert.Equal(Color.white, Title().text_newplayername.color);
            Type("click button_playerconfirm");
            Assert.Contains("text_toast: A player name has 2 to 12 characters.", TypedConsole.Screen());
            Assert.Equal(Color.red, Title().text_newplayername.color);
        }

        Assert.Contains("[button_playerconfirm]", TypedConsole.Screen());
        // Refused names write no player to the records file.
        Assert.Empty(ServerRecords()["Players"]);
    }

    [Fact]
    public void AGoodNameCreatesThePlayerAndTheStartButtonLeadsToTheLobby()
    {
        StartTitle();
        Type("click button_facebooklogin", "type input_playername Ada", "click button_playerconfirm");

        JObject records = ServerRecords();
        JObject player = (JObject)records["Players"].Single();
        Assert.Equal("Ada", (string)player["Name"]);
        // Deck ids come from the first formation of the record; PlayerManager must hold exactly
        // those units, each with at least one item that is not null.
        string[] deck = player["Formations"][0].Select(f => (string)f["UnitId"]).ToArray();
        Assert.Equal(GameServer.Lambda.starterUnits.Length, deck.Length);
        Assert.Equal(deck.OrderBy(id => id), PlayerManager.Instance.playerUnitDatasDictionary.Keys.OrderBy(id => id));
        Assert.All(deck, id => Assert.NotNull(PlayerManager.Instance.GetUnitItems(true, id).FirstOrDefault(item => item != null)));
        Assert.Equal((int)player["Coin"], PlayerManager.Instance.coin);
        Assert.Contains("text_hello: Hello, Ada!", TypedConsole.Screen());
        Assert.Contains("text_coin: " + PlayerManager.Instance.coin, TypedConsole.Screen());

        Type("click button_start");
        Assert.Equal("Lobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ASecondSignInFindsTheExistingPlayer()
    {
        StartTitle();
        Type("click button_googlelogin", "type input_playername Ada", "click button_playerconfirm");
        string playerId = PlayerManager.Instance.playerData.PlayerId;

        // keepData keeps the folder, so the same Google sign-in finds the saved record. The start
        // button shows directly, and the file still holds one player.
        StartTitle(keepData: true);
        Type("click button_googlelogin");

        Assert.Contains("[button_start]", TypedConsole.Screen());
        Assert.DoesNotContain("[button_playerconfirm]", TypedConsole.Screen());
        Assert.Equal(playerId, PlayerManager.Instance.playerData.PlayerId);
        Assert.Single(ServerRecords()["Players"]);
    }

    [Fact]
    public void TheDevConsoleImportButtonsBringTheirRangeOfItemsToThePlayer()
    {
        StartTitle();
        Type("click button_facebooklogin", "type input_playername Ada", "click button_playerconfirm");
        // Items already owned are counted so the imports can be read as the entries appended after
        // them.
        int owned = ServerRecords()["Items"].Count();

        Type("click button_importmaterial");
        string[] materials = ServerRecords()["Items"].Skip(owned).Select(item => (string)item["ItemId"]).ToArray();
        Type("click button_importequipment_101_125");
        string[] equipment = ServerRecords()["Items"].Skip(owned + materials.Length).Select(item => (string)item["ItemId"]).ToArray();

        // The console message must report the same count of items the material import appended.
        Assert.Contains("listitem_consolemessage(Clone): ImportDoonaItem(1, 25) : " + materials.Length + " items", TypedConsole.Screen());
        Type("click button_consoleclosebutton");
        Assert.DoesNotContain("[button_importmaterial]", TypedConsole.Screen());
        Assert.NotEmpty(materials);
        // The material import must bring no equipment and the equipment import only equipment.
        Assert.All(materials, id => Assert.False(RepositoryManager.Instance.GetItemData(id) is EquipmentModel));
        Assert.NotEmpty(equipment);
        Assert.All(equipment, id => Assert.True(RepositoryManager.Instance.GetItemData(id) is EquipmentModel));
    }

    [Fact]
    public void EveryFifthTapOnTheCopyrightTogglesTheLogConsole()
    {
        StartTitle();
        Consolation.Console console = GameObject.FindGameObjectWithTag("MainManager").GetComponent<Consolation.Console>();

        // Taps 1 to 4 change nothing, tap 5 shows the console, and taps 6 to 10 hide it again on
        // the tenth.
        Type("click button_copyright", "click button_copyright", "click button_copyright", "click button_copyright");
        Assert.False(console.isVisible);
        Type("click button_copyright");
        Assert.True(console.isVisible);
        Type("click button_copyright", "click button_copyright", "click button_copyright", "click button_copyright", "click button_copyright");
        Assert.False(console.isVisible);
    }
}
