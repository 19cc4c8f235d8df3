/*
 * Runs the scripts on the engine and Photon classes of the stubs folder and checks what they print
 * or leave in the scene. xUnit builds a fresh instance for each test, and its constructor empties
 * the scene, drops all server connections and rooms, and sends Console output into m_Log for Lines
 * to split. Parallel runs are turned off because the scene, the server lists, Time, Input and
 * Console are process-wide static state. Walls and Podium build the scenes that several tests
 * share.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using Landfall.Example;
using Landfall.Network;
using TABGPhoton.Common;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Landfall.Tests
{
    // Each test loads a new scene on the stand-ins and reads what the scripts log.
    public class ScriptTests
    {
        /// <summary>
        /// The lines expected from the copy once the owner has sent, in this order; both watcher
        /// tests start their logs with them.
        /// </summary>
        private static readonly string[] s_CopyLines = { "Doing stuff...", "Doing stuff BOOL...True", "Doing stuff FLOAT...5",
            "Doing stuff VECTOR3...(1.0, 4.0, 123.0)", "Doing stuff INT...1337" };
        private readonly StringWriter m_Log = new StringWriter();

        public ScriptTests()
        {
            // Clearing comes before SetOut, so anything written by scripts destroyed here goes to
            // the earlier writer, not this test's log.
            Engine.Clear();
            GameServer.Reset();
            System.Console.SetOut(m_Log);
        }

        /// <summary>
        /// Blank entries are dropped, so the final newline adds no empty line.
        /// </summary>
        private string[] Lines() => m_Log.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);

        [Fact]
        public void NumberKeysSwitchTheInterestGroup()
        {
            Engine.Load<NetworkTest>("NetworkTest");
            Engine.Frame();
            Engine.Frame("2");
            Engine.Frame("3");
            // A key counts as pressed only on the frame it becomes held, so "2" switches on frame
            // two and "3" on frame three. The switch from 2 to 3 is one ChangeGroups operation
            // with 239 removing group 2 and 238 adding group 3, each as a byte array; it gets an
            // answer but no event back.
            Assert.Equal(new[] { "Status: Connect", "INFO : OpCustom 248: 238=[2]", "Op: ChangeGroups", "Group: 2",
                "INFO : OpCustom 248: 239=[2], 238=[3]", "Op: ChangeGroups", "Group: 3" }, Lines());
        }

        [Fact]
        public void NetworkTestLogsWhatItsPeerReports()
        {
            // The peer's debug lines, status and operation responses are seen in the test of the keys.
            var test = Engine.Load<NetworkTest>("NetworkTest");
            // 226, 251, 230, 229 and 255 are EventCode members; 1 is not, and is expected to take
            // the unhandled line.
            foreach (var code in new byte[] { 226, 251, 230, 229, 255, 1 })
                test.OnEvent(new EventData { Code = code });
            Assert.Equal(new[] { "AppStats Event: ", "ErrorInfo Event: ", "GameList Event: ", "GameListUpdate Event: ", "Join Event: ",
                "Unhanlded Event: 1" }, Lines());
        }

        [Fact]
        public void ConnectorJoinsOrCreatesTheRoomOfItsMatchMode()
        {
            Engine.Load<NetworkTest>("NetworkTest", "m_PlayerObject", Engine.Prefab("Player"));
            Engine.Load<PhotonServerConnector>("Connector", "m_MatchMode", MatchMode.SQUAD);
            // The reset server holds no rooms, so the first connector is expected to fail the
            // random join, create a SQUAD room and join it.
            Assert.Equal(new[] { "No rooms: ", "Joined room" }, Lines());
            // Joining is expected to spawn a copy of m_PlayerObject, named with Instantiate's
            // "(Clone)" suffix.
            Assert.Contains(Object.FindObjectsOfType<GameObject>(), go => go.name == "Player(Clone)");
            Engine.Load<PhotonServerConnector>("Second", "m_MatchMode", MatchMode.SQUAD);
            // The second connector finds the SQUAD room by its MatchMode property, so only one
            // more join line is expected.
            Assert.Equal(new[] { "No rooms: ", "Joined room", "Joined room" }, Lines());
        }

        [Fact]
        public void BrawlWallsFollowTheMatchMode()
        {
            Assert.Equal("solo", Walls(MatchMode.SOLO));
            Assert.Equal("team", Walls(MatchMode.SQUAD));
            // 7 names no member and is expected to show the solo walls.
            Assert.Equal("solo", Walls((MatchMode)7));
            // A scene without a connector is offline: the last one left its match.
            Assert.Equal("team", Walls(null));
        }

        private static string Walls(MatchMode? mode)
        {
            // Each call starts a fresh scene; destroying the previous connector during Clear runs
            // its OnDestroy, which ends its match.
            Engine.Clear();
            if (mode != null)
                Engine.Load<PhotonServerConnector>("Connector", "m_MatchMode", mode.Value);
            var team = new GameObject();
            var solo = new GameObject();
            Engine.Load<TeamSoloSelectorBrawl>("Walls", "m_TeamWalls", team, "m_SoloWalls", solo);
            // Gives "team", "solo", both joined, or an empty string when neither set of walls is
            // active.
            return (team.activeSelf ? "team" : "") + (solo.activeSelf ? "solo" : "");
        }

        [Fact]
        public void EachPayloadKindReachesTheCopy()
        {
            // Loaded first, so its peer is connected before any watcher sends.
            Engine.Load<PhotonServerHandler>("ServerHandler");
            var actionEvent = new UnityEvent();
            var copy = Engine.Load<ProjectileSyncWatcher>("Copy", "ActionEvent", actionEvent);
            actionEvent.AddListener(copy.WriteLog);
            copy.Init(7, false);
            var owner = Engine.Load<ProjectileSyncWatcher>("Owner");
            owner.Init(7, true);
            owner.DoStuff();
            owner.CallDoStuffWithTwoVector3(new Vector3(1, 2, 3), new Vector3(4, 5, 6));
            // Pebble shares Player 1 with Rock and is loaded first, so a lookup that ignored Index
            // would find it instead of Rock.
            Engine.Load<RigidBodyIndex>("Pebble", "Player", (byte)1, "Index", (byte)3).gameObject.AddComponent<Rigidbody>();
            var rock = Engine.Load<RigidBodyIndex>("Rock", "Player", (byte)1, "Index", (byte)2).gameObject.AddComponent<Rigidbody>();
            owner.CallDoStuffWithRig(rock);
            owner.CallDoStuffWithRigAndVector3(rock, new Vector3(7, 8, 9));
            // Stone has a Rigidbody but no RigidBodyIndex; the last expected line is the error for
            // it.
            owner.CallDoStuffWithRig(Engine.Load<Rigidbody>("Stone"));
            // The copy's ActionEvent calls WriteLog, expected as the "Stuff was done" line.
            Assert.Equal(s_CopyLines.Concat(new[] { "Stuff was done on projectile: 7 Control: False",
                "Doing stuff VECTOR3 X 2...(1.0, 2.0, 3.0) : (4.0, 5.0, 6.0)", "Doing stuff RIG...Rock",
                "Doing stuff RIG VECTOR3...Rock : (7.0, 8.0, 9.0)", "Tyvärr Kalle, wigidbody har ingen RIgidBodyIndex" }), Lines());
        }

        [Fact]
        public void DestroyReachesTheCopyAndOtherIndexesHearNothing()
        {
            Engine.Load<PhotonServerHandler>("ServerHandler");
            var copy = Engine.Load<ProjectileSyncWatcher>("Copy");
            copy.Init(7, false);
            // Index 8 is registered too, but nothing sent for index 7 should reach it.
            Engine.Load<ProjectileSyncWatcher>("Other").Init(8, false);
            var owner = Engine.Load<ProjectileSyncWatcher>("Owner");
            owner.Init(7, true);
            // The second Init with the same index is expected to log only the "already inited"
            // warning.
            owner.Init(7, true);
            Object.Destroy(owner.gameObject);
            // The overloaded == treats a destroyed object as null; Assert.Null compares references
            // and would fail here.
            Assert.True(copy == null);
            // The destroyed copy is no longer registered, so a new owner of its index reaches nobody.
            Engine.Load<ProjectileSyncWatcher>("NextOwner").Init(7, true);
            // The copy lines appear once, from the first Init, followed by the warning.
            Assert.Equal(s_CopyLines.Append("SYncWatcher already inited!"), Lines());
        }

        // The server handler with the player object, the loot database, and a podium of three places.
        private static GameObject[] Podium(GameObject player, params TABGPlayerClient[] players)
        {
            var handler = Engine.Load<PhotonServerHandler>("ServerHandler", "m_PlayerObject", player, "m_EnemyMaterial", new Material { name = "Enemy" });
            // Group 1 is the local player's group, so clients in group 1 are expected to count as
            // friendly.
            handler.LocalPlayer = new TABGPlayerClient { GroupIndex = 1 };
            Engine.Load<LootDatabase>("LootDatabase", "m_Entries", new List<LootDatabase.DataEntry>
            {
                new LootDatabase.DataEntry { id = 1, prefab = Engine.Prefab("Helmet") },
                new LootDatabase.DataEntry { id = 2, prefab = Engine.Prefab("Sword", typeof(Pickup)) },
                new LootDatabase.DataEntry { id = 3, prefab = Engine.Prefab("Boots") },
            });
            var podium = new GameObject();
            // Kept inactive until the places are its children, so ScorePodiumHandler wakes with
            // all three in place.
            podium.SetActive(false);
            var places = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                places[i] = Engine.Prefab("Place", typeof(TextMeshPro));
                places[i].transform.SetParent(podium.transform);
                places[i].transform.position = new Vector3(i, 0, 0);
                // A distinct rotation y = i per place lets the test match each player copy to its
                // place.
                places[i].transform.rotation = new Quaternion { y = i };
            }
            podium.AddComponent<ScorePodiumHandler>();
            podium.SetActive(true);
            podium.GetComponent<ScorePodiumHandler>().Populate(players.ToList());
            return places;
        }

        /// <summary>
        /// Builds a client with exactly one gear id.
        /// </summary>
        private static TABGPlayerClient Client(string name, int group, int gear, int weapon) =>
            new TABGPlayerClient { PlayerName = name, GroupIndex = group, GearData = new[] { gear }, WeaponType = weapon };

        /// <summary>
        /// Comma-joined names of the direct children only.
        /// </summary>
        private static string Children(Component c) =>
            string.Join(",", Enumerable.Range(0, c.transform.childCount).Select(i => c.transform.GetChild(i).gameObject.name));

        [Fact]
        public void PopulateShowsTheTopPlayersOnThePodiums()
        {
            var player = Engine.Prefab("Player", typeof(Player), typeof(PlayerMaterialSwapper), typeof(CharacterGearHandler), typeof(InteractionHandler));
            player.AddComponent<Renderer>().material = new Material { name = "Friendly" };
            var places = Podium(player, Client("Ada", 1, 1, 2), Client("Bo", 2, 3, int.MaxValue));

            // The names are expected upper-cased, and the third place, with no player for it,
            // inactive.
            Assert.Equal(new[] { "ADA", "BO", null }, places.Select(p => p.activeSelf ? p.GetComponent<TextMeshPro>().text : null));
            var copies = Object.FindObjectsOfType<Player>();
            Assert.Equal(places.Take(2).Select(p => p.transform.rotation), copies.Select(c => c.transform.rotation));
            // Ada shares the local group and gets the Friendly material, true and her helmet; Bo
            // gets the Enemy material, false and his boots, and no sword since his weapon is
            // int.MaxValue.
            Assert.Equal(new[] { "(0.0, 0.0, 0.0) Friendly True Helmet(Clone)", "(1.0, 0.0, 0.0) Enemy False Boots(Clone)" },
                copies.Select(c => c.transform.position + " " + c.GetComponent<Renderer>().material + " " + c.isFriendly + " " + Children(c)));

            // Ada's sword goes through InteractionHandler's delay: still missing after 19 frames,
            // engine time 1.9, and held after the 20th, at time 2.
            for (int i = 0; i < 19; i++)
                Engine.Frame();
            Assert.Equal("Helmet(Clone)", Children(copies[0]));
            Engine.Frame();
            Assert.Equal(new[] { "Helmet(Clone),Sword(Clone)", "Boots(Clone)" }, copies.Select(Children));
        }

        [Fact]
        public void PodiumPlayerWithoutAGearHandlerOrAKnownWeaponGetsNone()
        {
            // Weapon 99 is no loot id; the Sword prefab itself is inactive, so it does not count
            // as a Pickup found.
            Podium(Engine.Prefab("Player", typeof(CharacterGearHandler)), Client("Ada", 1, 1, 99));
            Assert.Empty(Object.FindObjectsOfType<Pickup>());
            // The second half needs its own scene, since Podium loads a new handler and database.
            Engine.Clear();
            // A player prefab with no components, so Cy's gear is expected to end in the missing
            // GearHandler error.
            Podium(Engine.Prefab("Player"), Client("Cy", 1, 1, 2));
            Assert.Equal(new[] { "No GearHandler can be found on player: Cy" }, Lines());
        }

        [Fact]
        public void TheStartRunsEveryScript()
        {
            // Three frames with keys "2", none and "3", then the 20 closing frames; "Group: 3\n["
            // checks the group line comes just before the object listing.
            System.Console.SetIn(new StringReader("2\n\n3\n"));
            Program.Main(new[] { "SQUAD" });
            var log = m_Log.ToString();
            foreach (var line in new[] { "Joined room", "Control: False", "Group: 3\n[", "[TeamWalls]", "\"ADA\"", "[Sword(Clone)] (0.0, 0.0, 0.0) in Player(Clone)", "Enemy" })
                Assert.Contains(line, log);
        }
    }
}
