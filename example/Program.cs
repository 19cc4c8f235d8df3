// The start: plays the engine's part. It loads the scene, makes the rest of the game's calls, runs a frame for each
// line of standard input (the number keys held down) and prints the active objects. Argument: SOLO or SQUAD; none, offline.
using System;
using System.Collections.Generic;
using Landfall.Network;
using TABGPhoton.Common;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Landfall.Example
{
    public static class Program
    {
        /// <summary>
        /// Each Engine.Load activates its object at once, so Awake runs in the order of the loads
        /// below and a script waking later sees what earlier ones set up.
        /// </summary>
        public static void Main(string[] args)
        {
            // Ada is in group 1, like the local player set below, with loot id 1 as gear and id 2
            // as weapon; Bo is in group 2 with neither.
            var players = new List<TABGPlayerClient>
            {
                new TABGPlayerClient { PlayerName = "Ada", GroupIndex = 1, GearData = new[] { 1 }, WeaponType = 2 },
                new TABGPlayerClient { PlayerName = "Bo", GroupIndex = 2, GearData = new int[0], WeaponType = int.MaxValue },
            };

            // Engine.Prefab leaves the player inactive, so its own components never wake; only
            // copies made from it do.
            var player = Engine.Prefab("Player", typeof(Player), typeof(PlayerMaterialSwapper), typeof(Renderer), typeof(CharacterGearHandler),
                typeof(InteractionHandler));
            player.GetComponent<Renderer>().material = new Material { name = "Friendly" };

            var handler = Engine.Load<PhotonServerHandler>("ServerHandler", "m_PlayerObject", player, "m_EnemyMaterial", new Material { name = "Enemy" });
            handler.LocalPlayer = players[0];
            // Ids 1 and 2 are the ones Ada uses; Awake sets LootDatabase.Instance, which
            // CharacterGearHandler reads when gear is attached.
            Engine.Load<LootDatabase>("LootDatabase", "m_Entries", new List<LootDatabase.DataEntry>
            {
                new LootDatabase.DataEntry { id = 1, prefab = Engine.Prefab("Helmet") },
                new LootDatabase.DataEntry { id = 2, prefab = Engine.Prefab("Sword", typeof(Pickup)) },
            });
            Engine.Load<NetworkTest>("NetworkTest", "m_PlayerObject", player);
            // Enum.Parse also accepts a number such as "7"; any other text that names no member
            // throws.
            if (args.Length > 0)
            {
                // The connector's Awake messages the objects already active, so it is loaded after
                // the handler and NetworkTest.
                Engine.Load<PhotonServerConnector>("Connector", "m_MatchMode", Enum.Parse<MatchMode>(args[0]));
            }
            Engine.Load<TeamSoloSelectorBrawl>("Walls", "m_TeamWalls", new GameObject("TeamWalls"), "m_SoloWalls", new GameObject("SoloWalls"));
            // Built inactive so the three places are children before ScorePodiumHandler wakes at
            // SetActive(true).
            var podium = new GameObject("Podium");
            podium.SetActive(false);
            for (int i = 0; i < 3; i++)
            {
                var place = Engine.Prefab("Place" + i, typeof(TextMeshPro)).transform;
                place.SetParent(podium.transform);
                // The places stand at (0, 1, 0), (2, 0, 0) and (4, 0, 0), the first one raised.
                place.position = new Vector3(i * 2, i == 0 ? 1 : 0, 0);
            }
            var scores = podium.AddComponent<ScorePodiumHandler>();
            podium.SetActive(true);

            // What the rest of the game does: a projectile's copy and its owner, and the end of a match.
            var actionEvent = new UnityEvent();
            var copy = Engine.Load<ProjectileSyncWatcher>("ProjectileCopy", "ActionEvent", actionEvent);
            actionEvent.AddListener(copy.WriteLog);
            // The copy takes index 1 before the owner sends, because GameServer delivers each
            // operation at once.
            copy.Init(1, false);
            var owner = Engine.Load<ProjectileSyncWatcher>("Projectile");
            owner.Init(1, true);
            owner.DoStuff();
            scores.Populate(players);

            string keys;
            // ReadLine gives null at the end of input; an empty line is a frame with no keys held.
            while ((keys = Console.ReadLine()) != null)
            {
                Engine.Frame(keys);
            }
            // 2 / 0.1 gives 20 more frames, two seconds of engine time, so delayed pickups can
            // finish.
            for (int i = 0; i < 2 / Time.deltaTime; i++)
            {
                Engine.Frame();
            }

            // Only objects active in the hierarchy are found, so inactive prefabs are not printed.
            foreach (var go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            {
                var text = go.GetComponent<TextMeshPro>();
                var material = go.GetComponent<Renderer>();
                var parent = go.transform.parent;
                Console.WriteLine("[" + go.name + "] " + go.transform.position + (parent != null ? " in " + parent.gameObject.name : "") +
                    (text != null ? " \"" + text.text + "\"" : "") + (material != null ? " " + material.material : ""));
            }
        }
    }
}
