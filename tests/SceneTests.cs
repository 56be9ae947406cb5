using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What only the scene shows: the blocks, the shadows and a reload, played in this process on a
/// data folder of its own. The only tests that run the engine here.
/// </summary>
public class SceneTests
{
	static SceneTests()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("scene-test").FullName);
	}

	static void Run(float seconds)
	{
		for (int i = 0; i < seconds / 0.02f; i++)
			Engine.Frame(0.02f);
	}

	static GameObject[] Placed(string tag)
	{
		return GameObject.FindGameObjectsWithTag(tag);
	}

	[Fact]
	public void RunPlacesBlocksAheadInZonesAndLightsProjectorsAtNight()
	{
		Engine.LoadScene(Scene0.Build);
		Run(0.1f);
		GameObject.Find("Main Screen").SendMessage("OnStartGamePressed");
		GameObject.Find("SlidePanel").SendMessage("OnDragStart");
		GameObject.Find("SlidePanel").SendMessage("OnDrag", new Vector2(-200, 0));
		Transform player = GameObject.FindWithTag(Tags.player).transform;
		GameController controller = GameObject.FindWithTag(Tags.gameController).GetComponent<GameController>();

		bool sawCity = false, sawVillage = false;
		for (int i = 0; i < 140; i++)
		{
			Run(1);
			GameObject[] blocks = Placed(Tags.blockCity).Concat(Placed(Tags.blockVillage)).ToArray();
			Assert.Equal(2, blocks.Length);
			Assert.True(blocks.Max(b => b.transform.position.z) + 48 > player.position.z + 30);
			Assert.True(Placed(Tags.obstaclesBlock).Length <= 2);
			sawCity |= Placed(Tags.blockCity).Length > 0;
			sawVillage |= Placed(Tags.blockVillage).Length > 0;
		}

		Assert.True(sawCity && sawVillage);
		Assert.True(controller.IsNight);
		Assert.True(controller.GameTimeScale > 1.5f);
		GameObject newest = Placed(Tags.blockCity).Concat(Placed(Tags.blockVillage)).OrderBy(b => b.transform.position.z).Last();
		Assert.True(newest.transform.Find("Night Projector").gameObject.activeSelf);
		// Clearing a bonus that was left behind keeps its spawn point on for the next one.
		Assert.All(Engine.Objects.Where(o => o.name == "Bonus Spawn"), spawn => Assert.True(spawn.activeSelf));
	}

	[Fact]
	public void CrashLogsTheObstacleBlockThatWasHit()
	{
		Engine.LoadScene(Scene0.Build);
		Run(0.1f);
		GameObject.Find("Main Screen").SendMessage("OnStartGamePressed");
		Run(8);

		// The first ghost stands in the block at z 48; the next block is already placed ahead.
		GameObject hit = Placed(Tags.obstaclesBlock).Single(b => b.transform.position.z == 48);
		string id = NerdFlurry.Events.Last(e => e.Name == "PlayerDead").Parameters["Block id"];
		Assert.Equal(hit.name, "Obstacle Block " + (int.Parse(id) + 1));
	}

	[Fact]
	public void FixDropsTheCoinShadowsOntoTheGround()
	{
		Engine.LoadScene(Scene0.Build);
		Run(0.1f);
		GameObject block = Engine.Objects.First(o => o.name == "Obstacle Block 1");
		block.SetActive(true);
		block.transform.position = new Vector3(0, 0, 48);

		block.SendMessage("Fix");

		Transform[] quads = block.GetComponentsInChildren<Transform>().Where(t => t.name == "Quad").ToArray();
		Assert.Equal(12, quads.Length);
		Assert.All(quads, quad => Assert.Equal(0.001f, quad.position.y, 4));
		Assert.All(quads, quad => Assert.Equal(1f, quad.parent.position.y, 4));
	}

	[Fact]
	public void ReloadLevelShowsTheLoadingScreenAndLoadsSceneZeroAgain()
	{
		Engine.LoadScene(Scene0.Build);
		Run(0.1f);
		GameObject oldMain = GameObject.Find("Main Screen");
		UILabel oldCoins = oldMain.GetComponent<MainScreen>().coinsLabel;
		string oldText = oldCoins.text;

		Utils.ReloadLevel();

		Assert.Equal(1, GameObject.Find("LoadingScreen").GetComponent<UITexture>().alpha);
		Run(0.02f);
		Assert.True(oldMain == null);
		Assert.NotNull(GameObject.Find("Main Screen"));
		Assert.Equal(0, GameObject.Find("LoadingScreen").GetComponent<UITexture>().alpha);
		// Once the new main screen has started, the coins reach it only.
		Run(0.02f);
		Account.Coins += 7;
		Assert.Equal(oldText, oldCoins.text);
		Assert.Equal(Account.Coins.ToString(), GameObject.Find("Main Screen").GetComponent<MainScreen>().coinsLabel.text);
	}
}
