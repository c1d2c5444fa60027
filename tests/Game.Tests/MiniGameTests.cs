using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MiniGameTests : EngineTest
{
	static LevelControler C => LevelScene.Controler;

	static bool Playing(Component holder, string state) => holder.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

	static Vector3 Screen(Component part) => LevelScene.ScreenPoint(part.transform.position);

	static void Near(Vector2 expected, Vector2 actual) => Assert.True(Vector2.Distance(expected, actual) < 0.01f, expected + " != " + actual);

	static MemoryGameManager Memory()
	{
		LevelScene.Start(1, 3);
		EngineHost.Run(0.1f);
		return MemoryGameManager.memoryGameManager;
	}

	static CardScript[] Pair(MemoryGameManager memory, int index) => memory.cards.Where(card => card.index == index).ToArray();

	// every sprite on exactly two cards of one index, as many pairs as the difficulty deals
	static void Dealt(MemoryGameManager memory, int pairs)
	{
		Assert.Equal(pairs * 2, memory.cards.Count);
		Assert.Equal(pairs, memory.cards.GroupBy(card => card.frontImage.sprite).Count(pair => pair.Count() == 2 && pair.First().index == pair.Last().index));
		Assert.Equal("0 / " + pairs, memory.numberOfHitsTextHolder.text);
	}

	static void Open(params CardScript[] cards)
	{
		foreach (CardScript card in cards)
			LevelScene.Tap(Screen(card));
		EngineHost.Run(0.5f);
	}

	static MosaicGameManager Mosaic(string difficulties)
	{
		PlayerPrefs.SetString("Difficulties_World1", difficulties);
		LevelScene.Start(1, 2);
		Assert.True(EngineHost.RunUntil(() => MosaicGameManager.gameStarted, 5f));
		EngineHost.Run(1.5f);
		return MosaicGameManager.mosaicGameManager;
	}

	static MosaicPartScript At(MosaicGameManager mosaic, int place) => mosaic.mosaicParts.Single(part => part.currentPositionIndex == place);

	static MosaicPartScript[] Misplaced(MosaicGameManager mosaic) => mosaic.mosaicParts.Where(part => part.currentPositionIndex != part.originalPositionIndex).ToArray();

	static Color Tint(MosaicPartScript part) => part.transform.Find("MaskHolder/ScenePartHolder").GetComponent<RawImage>().color;

	static GameObject Selection(MosaicPartScript part) => part.transform.Find("MaskHolder/Selected").gameObject;

	// a finger on a part: the EventSystem hands the press and the release to the part under it
	static void Press(MosaicPartScript part, Vector3 screen)
	{
		EngineHost.MouseDown(screen);
		part.OnPointerDown(new PointerEventData(EventSystem.current));
	}

	static void Release(MosaicPartScript part, Vector3 screen)
	{
		EngineHost.MouseUp(screen);
		part.OnPointerUp(new PointerEventData(EventSystem.current));
	}

	static void Tap(MosaicPartScript part)
	{
		Press(part, Screen(part));
		EngineHost.Frame();
		Release(part, Screen(part));
		EngineHost.Frame();
	}

	[Fact]
	public void AMemoryLevelDealsPairsByDifficultyAndTheLastPairEndsTheGameWithTheScore()
	{
		MemoryGameManager memory = Memory();

		Dealt(memory, 5);
		Assert.Equal(10, memory.transform.childCount);
		Assert.Null(GameObject.Find("SceneHolder/ObjectsHolder"));
		Near(new Vector3(-4f, 1.2f, 0f), memory.cards[0].transform.position);
		Near(new Vector3(4f, -1.2f, 0f), memory.cards[9].transform.position);

		for (int i = 0; i < 5; i++)
		{
			Assert.False(C.gameOverPanel.activeSelf);
			Open(Pair(memory, i));
		}
		Assert.Equal("5 / 5", memory.numberOfHitsTextHolder.text);
		Assert.False(GameplayManager.gameStarted);
		EngineHost.Run(1f);
		Assert.True(C.gameOverPanel.activeSelf);
		Assert.Equal(150, LevelScene.Gameplay.score);
		Assert.Equal(5, LevelScene.Gameplay.coinsCollected);
		Assert.Equal("0,0,0,1,0,0", PlayerPrefs.GetString("Difficulties_World1"));
	}

	[Fact]
	public void AHardMemoryLevelLeavesOutOneOfThreeCardSetsForTwelvePairs()
	{
		PlayerPrefs.SetString("Difficulties_World1", "0,0,0,2,0,0");
		MemoryGameManager memory = Memory();
		string removed = string.Join(",", Enumerable.Range(0, 30).Where(i => memory.transform.Find("Card" + i) == null));

		Dealt(memory, 12);
		Assert.Contains(removed, new[] { "8,9,14,15,20,21", "2,3,12,17,26,27", "6,11,12,17,18,23" });
	}

	[Fact]
	public void AMatchStaysOpenAndCountsWhileAMismatchTurnsBack()
	{
		MemoryGameManager memory = Memory();
		CardScript[] first = Pair(memory, 0), second = Pair(memory, 1);

		Open(first[0], second[0]);
		Assert.All(new[] { first[0], second[0] }, card => Assert.True(Playing(card.transform.GetChild(0), "TurnBack") && !card.turned && !card.done));
		Assert.Equal("0 / 5", memory.numberOfHitsTextHolder.text);

		Open(first);
		Assert.All(first, card => Assert.True(Playing(card.transform.GetChild(0), "DoneAnimation") && card.done));
		Assert.Equal("1 / 5", memory.numberOfHitsTextHolder.text);
		Assert.True(C.hitGraphicsPool[0].activeSelf);
		Open(first[0], second[0]);
		Assert.False(second[0].done);
		Assert.Equal("1 / 5", memory.numberOfHitsTextHolder.text);
	}

	[Fact]
	public void AMemoryHintMarksAPairOrThePartnerOfTheOpenCard()
	{
		MemoryGameManager memory = Memory();

		C.hintButton.onClick.Invoke();
		CardScript[] hinted = memory.cards.Where(card => Playing(card.transform.GetChild(0), "CardHintedAnimation")).ToArray();
		Assert.Equal(2, hinted.Length);
		Assert.Equal(hinted[0].index, hinted[1].index);
		Assert.Equal(80, GlobalVariables.coins);

		CardScript open = memory.cards.First(card => card.index != hinted[0].index);
		LevelScene.Tap(Screen(open));
		Assert.All(hinted, card => Assert.True(Playing(card.transform.GetChild(0), "CardIdle")));
		C.hintButton.onClick.Invoke();
		CardScript partner = memory.cards.Single(card => card != open && card.index == open.index);
		Assert.True(Playing(partner.transform.GetChild(0), "CardHintedAnimation"));
		Assert.Equal(60, GlobalVariables.coins);
	}

	[Fact]
	public void PausedCardsDoNotTurnAndTurnAgainAfterContinue()
	{
		MemoryGameManager memory = Memory();
		CardScript card = memory.cards[0];

		C.pauseButton.GetComponent<Button>().onClick.Invoke();
		Open(card);
		Assert.False(card.turned);
		C.continueButtonHolder.GetComponent<Button>().onClick.Invoke();
		Open(card);
		Assert.True(card.turned);
	}

	[Fact]
	public void AMosaicLevelLaysOutAndShufflesItsPartsAndTheLastPartPlacedEndsTheGame()
	{
		MosaicGameManager mosaic = Mosaic("0,0,1,0,0,0");
		float[] rows = { 250f, 50f, -150f };
		int[] counts = { 3, 4, 3 };
		for (int place = 0, row = 0; row < 3; row++)
			for (int column = 0; column < counts[row]; column++, place++)
			{
				Vector3 spot = new Vector3((column - (counts[row] - 1) / 2f) * MiniGameLayout.PartSize, rows[row], 0f);
				Near(spot, mosaic.mosaicDarkPartsHolder.GetChild(place).localPosition);
				Near(spot, At(mosaic, place).transform.localPosition);
			}
		Assert.Equal(10, mosaic.mosaicParts.Count);
		Assert.Equal(new Rect(0.2f, 0.4f, 0.2f, 0.153f), mosaic.mosaicParts[3].transform.Find("MaskHolder/ScenePartHolder").GetComponent<RawImage>().uvRect);
		Assert.NotEmpty(Misplaced(mosaic));
		Assert.All(mosaic.mosaicParts, part => Assert.Equal(Misplaced(mosaic).Contains(part) ? new Color(0.7f, 0.7f, 0.7f) : Color.white, Tint(part)));

		MosaicPartScript hinted = Misplaced(mosaic)[0];
		C.hintButton.onClick.Invoke();
		EngineHost.Run(2f);
		Assert.Equal(hinted.originalPositionIndex, hinted.currentPositionIndex);
		Assert.Equal(80, GlobalVariables.coins);
		while (Misplaced(mosaic).Length > 0)
		{
			Assert.True(Playing(hinted, "PuzzlePartCorrect"));
			Assert.Equal(Color.white, Tint(hinted));
			Assert.False(C.gameOverPanel.activeSelf);
			hinted = Misplaced(mosaic)[0];
			Tap(hinted);
			Tap(At(mosaic, hinted.originalPositionIndex));
			EngineHost.Run(2f);
		}
		Assert.False(MosaicGameManager.gameStarted);
		EngineHost.Run(3f);
		Assert.True(C.gameOverPanel.activeSelf);
		Assert.Equal(300, LevelScene.Gameplay.score);
		Assert.Equal(7, LevelScene.Gameplay.coinsCollected);
	}

	[Fact]
	public void ATapSelectsAndASecondTapSwapsWhileADragSwapsWithThePartItMeets()
	{
		MosaicGameManager mosaic = Mosaic("0,0,2,0,0,0");
		Assert.Equal(13, mosaic.mosaicParts.Count);
		Near(new Vector2(-400f, 50f), At(mosaic, 4).transform.localPosition);
		int place = Misplaced(mosaic).Length == 2 && At(mosaic, 0).originalPositionIndex == 1 ? 1 : 0;	// a swap that leaves the puzzle unsolved
		MosaicPartScript left = At(mosaic, place), right = At(mosaic, place + 1);
		Vector3 leftSpot = left.transform.localPosition, rightSpot = right.transform.localPosition;

		Tap(left);
		Assert.Same(left, mosaic.selectedPart);
		Assert.True(Selection(left).activeSelf);
		Tap(left);
		Assert.Null(mosaic.selectedPart);
		Assert.False(Selection(left).activeSelf);

		Tap(left);
		Tap(right);
		EngineHost.Run(2f);
		Assert.Equal(place + 1, left.currentPositionIndex);
		Assert.Equal(place, right.currentPositionIndex);
		Near(rightSpot, left.transform.localPosition);
		Assert.False(Selection(left).activeSelf);

		Press(left, Screen(left));
		EngineHost.Run(0.4f);
		EngineHost.MouseMove(Screen(right));
		EngineHost.Run(1f);
		Release(left, Screen(right));
		EngineHost.Run(2f);
		Assert.Equal(place, left.currentPositionIndex);
		Assert.Equal(place + 1, right.currentPositionIndex);
		Near(leftSpot, left.transform.localPosition);
		Near(rightSpot, right.transform.localPosition);
	}
}
