using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The scripted table of the tutorial (TutorialGame). It plays one hand from the data below with
/// no server: seats the users, takes the blinds, deals, plays the scripted bets, opens the hands
/// and pays the pot to winnerSeat. At each gate the hand stops and begins the next steps of seqs
/// until one of them waits; it goes on when that step calls OnNext. A step that has moved on stays
/// shown while the table plays on, and is ended when the next step takes its place. The gates, in
/// order: the seated table, the blinds, the first three bones, before each of my bets, the last
/// bone (mine is opened after it), the hand confirm, the result. Steps left after the hand run one
/// after another.
/// </summary>
public class BQTutoMode_Classic : BQGameMode
{
	/// <summary>
	/// One bone of the scripted deal, by its pips.
	/// </summary>
	[System.Serializable]
	public struct sTutorialplayerbone
	{
		public int uppip;
		public int downpip;
	}

	/// <summary>
	/// Indexed by seat, which is TutoUserInfo.seatNum.
	/// </summary>
	public BQTutoPlayer_Classic[] players = new BQTutoPlayer_Classic[4];
	public BQTotalPotMgr totalPotMgr;
	public RectTransform dealerMark;
	public BQGameTutseq[] seqs;

	public TutoUserInfo[] users = new TutoUserInfo[]
	{
		new TutoUserInfo { IsItMe = true, user_id = 1, nick = "Player", lv = 1, chip = 10000L, seatNum = 0 },
		new TutoUserInfo { IsItMe = false, user_id = 2, nick = "Anna", lv = 12, chip = 25000L, seatNum = 1 },
		new TutoUserInfo { IsItMe = false, user_id = 3, nick = "Budi", lv = 7, chip = 18000L, seatNum = 2 },
		new TutoUserInfo { IsItMe = false, user_id = 4, nick = "Chris", lv = 20, chip = 40000L, seatNum = 3 },
	};

	/// <summary>
	/// Four bones a seat, seat after seat, front pair first; the fourth is the one dealt last. Mine
	/// (seat 0) makes 9 and 8, seat 1 makes 7 and 5.
	/// </summary>
	public sTutorialplayerbone[] bones = new sTutorialplayerbone[]
	{
		new sTutorialplayerbone { uppip = 3, downpip = 6 }, new sTutorialplayerbone { uppip = 0, downpip = 0 },
		new sTutorialplayerbone { uppip = 6, downpip = 6 }, new sTutorialplayerbone { uppip = 2, downpip = 4 },
		new sTutorialplayerbone { uppip = 1, downpip = 2 }, new sTutorialplayerbone { uppip = 0, downpip = 4 },
		new sTutorialplayerbone { uppip = 5, downpip = 5 }, new sTutorialplayerbone { uppip = 1, downpip = 4 },
		new sTutorialplayerbone { uppip = 2, downpip = 2 }, new sTutorialplayerbone { uppip = 3, downpip = 5 },
		new sTutorialplayerbone { uppip = 0, downpip = 6 }, new sTutorialplayerbone { uppip = 1, downpip = 3 },
		new sTutorialplayerbone { uppip = 4, downpip = 4 }, new sTutorialplayerbone { uppip = 2, downpip = 5 },
		new sTutorialplayerbone { uppip = 0, downpip = 3 }, new sTutorialplayerbone { uppip = 5, downpip = 6 },
	};

	public int bossSeat = 0;
	public long blindGold = 100L;

	/// <summary>
	/// The bets of each round in turn order, "seat TYPE [gold]": TYPE is BET, RAISE, CALL, CHECK or
	/// FOLD, and gold is what a BET or RAISE puts on top of the bet to match.
	/// </summary>
	public string[] firstBets = new string[] { "1 BET 200", "2 CALL", "3 FOLD", "0 CALL" };
	public string[] lastBets = new string[] { "1 CHECK", "2 CHECK", "0 BET 500", "1 CALL", "2 FOLD" };

	public int winnerSeat = 0;

	int curseqnum = 0;
	BQGameTutseq curseq = null;
	bool bSeqRunning = false;

	List<BQTutoPlayer_Classic> dealOrder = new List<BQTutoPlayer_Classic>();
	long curBet = 0L;		// the bet to match in this round
	long[] roundBets;		// what each seat put in this round
	long[] handBets;		// what each seat put in this hand
	long totalPot = 0L;

	public override void Awake()
	{
		base.Awake();
		BQGameMode.active = this;
	}

	public override void Start()
	{
		base.Start();
		BQSingleton<BQBoneDeck>.Instance.Init();

		StartCoroutine(PlayCrtn());
	}

	/// <summary>
	/// Called by the running step's OnNext: lets the hand go on. A step that has already moved on is
	/// not moved on again.
	/// </summary>
	public void OnNextSeq(BQGameTutseq seq)
	{
		if (seq != curseq || !bSeqRunning)
			return;

		bSeqRunning = false;
	}

	/// <summary>
	/// A gate: ends the step shown before and begins the next steps until one of them does not move
	/// on at once, then waits for it.
	/// </summary>
	IEnumerator RunSeqCrtn()
	{
		while (curseqnum < seqs.Length)
		{
			if (curseq != null)
				curseq.EndSeq();
			curseq = seqs[curseqnum];
			curseqnum++;

			bSeqRunning = true;
			curseq.BeginSeq();
			if (bSeqRunning)
			{
				while (bSeqRunning)
					yield return null;
				yield break;
			}
		}
	}

	IEnumerator PlayCrtn()
	{
		// Every seat's Start has run before the hand begins.
		yield return null;

		roundBets = new long[players.Length];
		handBets = new long[players.Length];

		// STAND_BY
		foreach (TutoUserInfo u in users)
		{
			players[u.seatNum].SetInfo(u);
		}
		foreach (BQTutoPlayer_Classic p in players)
		{
			if (p.IsAlive())
				p.SC_StandBy(players[bossSeat].tutPlayerInfo.user_id);
		}
		RefreshDealOrder();
		yield return StartCoroutine(RunSeqCrtn());

		// BLIND
		dealerMark.gameObject.SetActive(true);
		dealerMark.position = players[bossSeat].GetDealerMarkPos();
		foreach (BQTutoPlayer_Classic p in dealOrder)
		{
			// Blind takes the chips from the seat's own count.
			p.Blind(blindGold);
			handBets[p.tutPlayerInfo.seatNum] += blindGold;
			totalPot += blindGold;
		}
		BQSingleton<BQSoundManager>.Instance.PlaySfx("action_bet");
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(GatherChipsCrtn());
		yield return StartCoroutine(RunSeqCrtn());

		// DEAL_HANDS
		foreach (BQTutoPlayer_Classic p in dealOrder)
		{
			p.DealThreeBoneStart();
		}
		for (int i = 0; i < 3; ++i)
		{
			foreach (BQTutoPlayer_Classic p in dealOrder)
			{
				DealBone(p, i);
				yield return new WaitForSeconds(0.1f);
			}
		}
		yield return new WaitForSeconds(0.8f);
		foreach (BQTutoPlayer_Classic p in dealOrder)
		{
			p.DealThreeBoneFinish();
		}
		yield return StartCoroutine(RunSeqCrtn());

		// FIRST_BET
		yield return StartCoroutine(BettingCrtn(firstBets));

		// DEAL_LAST
		foreach (BQTutoPlayer_Classic p in dealOrder)
		{
			if (!p.bFold)
				p.DealLastBoneStart();
		}
		foreach (BQTutoPlayer_Classic p in dealOrder)
		{
			if (!p.bFold)
			{
				DealBone(p, 3);
				yield return new WaitForSeconds(0.07f);
			}
		}
		yield return new WaitForSeconds(0.8f);
		foreach (BQTutoPlayer_Classic p in dealOrder)
		{
			if (!p.bFold)
				p.DealLastBoneFinish();
		}
		yield return StartCoroutine(RunSeqCrtn());
		// My last bone was dealt blank; opening it shows all four, best pair first.
		players[GetMySeat()].HiddenMaskOpened();

		// LAST_BET
		yield return StartCoroutine(BettingCrtn(lastBets));

		// CONFIRM_HAND
		foreach (BQTutoPlayer_Classic p in dealOrder)
		{
			if (!p.bFold)
				p.BeginArrangeBones();
		}
		yield return StartCoroutine(RunSeqCrtn());
		foreach (BQTutoPlayer_Classic p in dealOrder)
		{
			if (!p.bFold)
				p.SC_ConfirmHandsOrder();
		}

		// OPEN_HANDS, from the boss seat round the table, 1.2 s apart
		for (int i = 0; i < players.Length; ++i)
		{
			int seat = (bossSeat + i) % players.Length;
			BQTutoPlayer_Classic p = players[seat];
			if (p.IsAlive() && !p.bFold)
			{
				p.Reset();
				p.OpenHands(GetHand(seat), GetScore(seat));
				yield return new WaitForSeconds(1.2f);
			}
		}
		yield return new WaitForSeconds(0.5f);
		BQSingleton<BQSoundManager>.Instance.PlaySfx("win_1");

		// The whole pot goes to the winner; TakePrize shows the new count when the chips land.
		players[winnerSeat].NotifyWin((int)BQConstants.WinType.WIN);
		players[winnerSeat].tutPlayerInfo.chip += totalPot;
		sPotResult result = new sPotResult();
		result.pot_winner = new Dictionary<int, long>();
		result.pot_winner.Add(winnerSeat, totalPot);
		result.prize_total = totalPot;
		List<sPotResult> results = new List<sPotResult>();
		results.Add(result);
		yield return totalPotMgr.StartCoroutine(totalPotMgr.SetResultPot(results));
		yield return StartCoroutine(RunSeqCrtn());

		// the steps left after the hand
		while (curseqnum < seqs.Length)
		{
			yield return StartCoroutine(RunSeqCrtn());
		}
	}

	/// <summary>
	/// Plays a round of scripted bets. Each seat shows its turn first; mine waits at a gate, the
	/// others take a second. The bets are then gathered into the pot.
	/// </summary>
	IEnumerator BettingCrtn(string[] bets)
	{
		curBet = 0L;
		for (int i = 0; i < roundBets.Length; ++i)
		{
			roundBets[i] = 0L;
		}

		foreach (string bet in bets)
		{
			string[] words = bet.Split(' ');
			int seat = int.Parse(words[0]);
			BQTutoPlayer_Classic p = players[seat];

			p.SC_PlayerBettingStart(curBet - roundBets[seat]);
			if (p.tutPlayerInfo.IsItMe)
			{
				yield return StartCoroutine(RunSeqCrtn());
			}
			else
			{
				yield return new WaitForSeconds(1f);
			}

			Bet(seat, words[1], words.Length > 2 ? long.Parse(words[2]) : 0L);
		}

		RaiseTurnOver();
		yield return StartCoroutine(GatherChipsCrtn());
	}

	void Bet(int seat, string type, long gold)
	{
		BQTutoPlayer_Classic p = players[seat];
		switch (type)
		{
		case "BET":
		case "RAISE":
			curBet += gold;
			Pay(seat, curBet - roundBets[seat]);
			p.SC_PlayerRaise(curBet, type == "BET");
			break;
		case "CALL":
			Pay(seat, curBet - roundBets[seat]);
			p.SC_PlayerCall(curBet);
			break;
		case "CHECK":
			p.SC_PlayerCheck();
			break;
		case "FOLD":
			p.SC_PlayerDie();
			break;
		}

		// The seat's bet handlers only show the chips, so the count is taken here.
		p.UpdatePlayerGold(p.tutPlayerInfo.chip);
		BQSingleton<BQSoundManager>.Instance.PlaySfx("action_" + type.ToLower());
	}

	void Pay(int seat, long gold)
	{
		players[seat].tutPlayerInfo.chip -= gold;
		roundBets[seat] += gold;
		handBets[seat] += gold;
		totalPot += gold;
	}

	/// <summary>
	/// Moves every seat's bet stack into the total pot, then shows the pot: what each seat still in
	/// the hand put in, plus the chips of those who folded.
	/// </summary>
	IEnumerator GatherChipsCrtn()
	{
		bool bGather = false;
		foreach (BQTutoPlayer_Classic p in players)
		{
			if (p.IsAlive() && p.HasPot())
			{
				totalPotMgr.GatherPots(p.potStacker);
				bGather = true;
			}
		}
		if (bGather)
		{
			yield return totalPotMgr.StartCoroutine(totalPotMgr.WaitGatherChipFinishCrtn());
		}
		GatherChipFinish();

		List<int> live = new List<int>();
		for (int i = 0; i < players.Length; ++i)
		{
			if (players[i].IsAlive() && !players[i].bFold)
				live.Add(i);
		}
		sBettingPot pot = new sBettingPot();
		pot.players = live.ToArray();
		pot.eachBettedAmount = handBets[live[0]];
		pot.deadChip = totalPot - pot.eachBettedAmount * live.Count;
		List<sBettingPot> pots = new List<sBettingPot>();
		pots.Add(pot);
		totalPotMgr.SetTotalPot(pots);
	}

	/// <summary>
	/// Seated seats from the one after the boss round to the boss.
	/// </summary>
	void RefreshDealOrder()
	{
		dealOrder.Clear();
		for (int i = 1; i <= players.Length; ++i)
		{
			BQTutoPlayer_Classic p = players[(bossSeat + i) % players.Length];
			if (p.IsAlive())
				dealOrder.Add(p);
		}
	}

	/// <summary>
	/// My bones are dealt face up (the fourth blank until opened); the others' face down.
	/// </summary>
	void DealBone(BQTutoPlayer_Classic p, int i)
	{
		if (p.tutPlayerInfo.IsItMe)
			p.TakeBone(GetBone(p.tutPlayerInfo.seatNum, i), false);
		else
			p.TakeBone(null, true);
	}

	BQBoneDeck.Bone GetBone(int seat, int i)
	{
		sTutorialplayerbone b = bones[seat * 4 + i];
		return BQSingleton<BQBoneDeck>.Instance.GetBone(b.uppip, b.downpip);
	}

	sTutorialplayerbone[] GetHand(int seat)
	{
		sTutorialplayerbone[] hand = new sTutorialplayerbone[4];
		System.Array.Copy(bones, seat * 4, hand, 0, 4);
		return hand;
	}

	/// <summary>
	/// The front and back pair values, each units total mod 10.
	/// </summary>
	int[] GetScore(int seat)
	{
		int front = (GetBone(seat, 0).unitsPipCount + GetBone(seat, 1).unitsPipCount) % 10;
		int back = (GetBone(seat, 2).unitsPipCount + GetBone(seat, 3).unitsPipCount) % 10;
		return new int[] { front, back };
	}

	int GetMySeat()
	{
		foreach (TutoUserInfo u in users)
		{
			if (u.IsItMe)
				return u.seatNum;
		}
		return 0;
	}

	public override BQGamePlayer GetPlayerSeat(int seatidx)
	{
		return players[seatidx];
	}

	public override void RaiseTurnOver()
	{
		base.RaiseTurnOver();
		foreach (BQTutoPlayer_Classic p in players)
		{
			p.PlayerRaiseTurnOver();
		}
	}

	public override void GatherChipFinish()
	{
		base.GatherChipFinish();
		foreach (BQTutoPlayer_Classic p in players)
		{
			p.PlayerGatherChipOver();
		}
	}
}
