/*
 * Shared enums for beat kinds, game modes, scenes, recorded input and score events, and rank
 * requests, plus the tween trigger, direction and enable or disable options. Title passes Scence
 * values to Load.LoadScence to pick the next scene. BeatType.None uses -1 to mean no beat.
 * Direction and DisableCondition share the values -1, 0 and 1, so Reverse lines up with
 * DisableAfterReverse and Forward with DisableAfterForward.
 */
using UnityEngine;

public enum BeatType 
{ 
    None = -1,
          Normal = 0, 
          RandNormal = 1, 
          Bomb = 2, 
          RandBomb = 3, 
          RandNormalBomb = 4, 
          Glide = 5, 
          Time = 6, 
          Fury = 7,
          Cut = 8, 
};

public enum GameType 
{ 
    Normal = 0, 
    RePlaySelf = 1, 
    RePlayOther = 2, 
};

public enum Scence
{
	Title = 0,
	Help = 1,
	Menu = 2,
	Game = 3,
	Load = 4,
    Store = 5,
    GameReplaySelf = 6,
    GameReplayOther = 7,
}

public enum RecordType 
{ 
    FingerDown = 0, 
    FingerUp = 1, 
    FingerDragBegin = 2, 
    FingerDragMove = 3, 
    FingerDragEnd = 4, 
    FingerMoveBegin = 5, 
    FingerMove = 6, 
    FingerMoveEnd = 7, 
    FingerStationaryBegin = 8, 
    FingerStationary = 9, 
    FingerStationaryEnd = 10, 
    Score = 11, 
    ScoreCrit = 12, 
    Bomb = 13, 
}

public enum RankType
{
    GetRank = 0,
    UpLoad = 1,
    UpLoadChoise = 2,
    GetGPY = 3,
}

namespace AnimationOrTween
{
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
	}

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
