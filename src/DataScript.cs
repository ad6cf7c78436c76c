using System;
using System.Collections.Generic;

#region PLAYER DATAS
/// <summary>
/// Old save layout; must keep its field set unchanged so saves written in it still deserialize.
/// </summary>
[Serializable]
class PlayerData 
{
	/// <summary>
	/// Field defaults here are what a fresh save starts with; level begins at 1, not 0.
	/// </summary>
	public int coins = 0;
	public int highScore = 0;
	public int level = 1;
	public int dailyBest = 0;
	public int bestCombo = 0;
	public int roundCount = 0;
	public int goldenCircleCount = 0;
	public float averageScore = 0f;
	public int highestSpeed = 0;

	public bool connectedToGPGS = false;
	public bool askedForRating = false;
	public int winCount = 0;
	public int loseCount = 0;
	public int watchedAdCount = 0;
	public short userSince = 0;
	public short lastVersion = 0;
	public bool soundOn = false;
	/// <summary>
	/// Null until filled, so readers must handle a missing score array.
	/// </summary>
	public int[] scoreArray = null;
	public int lastDayPlayed = 0;
	public int consecutiveDays = 0;
	public bool likedOnFacebook = false;
	public bool followedOnTwitter = false;
	public bool baccaratInstalled = false;
	public bool blackjackInstalled = false;
	public bool reviewed = false;
	public bool neverSeenPowerUp = false;
	public bool newControls = true;
	public bool effectsEnabled = true;
	public int selectedBirdIndex = 0;
	public int selectedBirdID = 0;
	/// <summary>
	/// Starts null rather than empty; code reading unlocked birds must create or check it first.
	/// </summary>
	public List<sbyte> unlockedBirds = null;
	public bool doesntWantGPGS = false;
	public sbyte volume = 0;
	/// <summary>
	/// A fresh objective starts with zero and empty values rather than null, so it can be read
	/// without a null check.
	/// </summary>
	public DataScript.Objective currentObjective = new DataScript.Objective(0, string.Empty, false, false, 0, 0, 0);

	public PlayerData()
	{
		
	}
}

/// <summary>
/// Adds optimizeResolution and bypassHolidayMode to the older layout; other fields keep their names
/// and types.
/// </summary>
[Serializable]
class PlayerData013 
{
	public int coins = 0;
	public int highScore = 0;
	public int level = 1;
	public int dailyBest = 0;
	public int bestCombo = 0;
	public int roundCount = 0;
	public int goldenCircleCount = 0;
	public float averageScore = 0f;
	public int highestSpeed = 0;

	public bool connectedToGPGS = false;
	public bool askedForRating = false;
	public int winCount = 0;
	public int loseCount = 0;
	public int watchedAdCount = 0;
	public short userSince = 0;
	public short lastVersion = 0;
	public bool soundOn = false;
	public int[] scoreArray = null;
	public int lastDayPlayed = 0;
	public int consecutiveDays = 0;
	public bool likedOnFacebook = false;
	public bool followedOnTwitter = false;
	public bool baccaratInstalled = false;
	public bool blackjackInstalled = false;
	public bool reviewed = false;
	public bool neverSeenPowerUp = false;
	public bool newControls = true;
	public bool effectsEnabled = true;
	public int selectedBirdIndex = 0;
	public int selectedBirdID = 0;
	public List<sbyte> unlockedBirds = null;
	public DataScript.Objective currentObjective = new DataScript.Objective(0, string.Empty, false, false, 0, 0, 0);
    public bool doesntWantGPGS = false;
    public bool optimizeResolution = false;
    public bool bypassHolidayMode = false;
    public sbyte volume = 0;

	public PlayerData013()
	{
		
	}
}

/// <summary>
/// Current save layout; adds bird specialties and the timer and hazard high scores on top of the
/// 013 fields.
/// </summary>
[Serializable]
class PlayerData014
{
    public int coins = 0;
    public int highScore = 0;
    public int level = 1;
    public int dailyBest = 0;
    public int bestCombo = 0;
    public int roundCount = 0;
    public int goldenCircleCount = 0;
    public float averageScore = 0f;
    public int highestSpeed = 0;

    public bool connectedToGPGS = false;
    public bool askedForRating = false;
    public int winCount = 0;
    public int loseCount = 0;
    public int watchedAdCount = 0;
    public short userSince = 0;
    public short lastVersion = 0;
    public bool soundOn = false;
    public int[] scoreArray = null;
    public int lastDayPlayed = 0;
    public int consecutiveDays = 0;
    public bool likedOnFacebook = false;
    public bool followedOnTwitter = false;
    public bool baccaratInstalled = false;
    public bool blackjackInstalled = false;
    public bool reviewed = false;
    public bool neverSeenPowerUp = false;
    public int selectedBirdIndex = 0;
    public int selectedBirdID = 0;
    public List<sbyte> unlockedBirds = null;
    public bool doesntWantGPGS = false;
    public sbyte volume = 0;
    public bool optimizeResolution = false;
    public bool bypassHolidayMode = false;

    /// <summary>
    /// Defaults to true, so a save lacking this field reads as specialties on.
    /// </summary>
    public bool birdSpecialties = true;
    public int highScoreTimer = 0;
    public int highScoreHazard = 0;
    public bool effectsEnabled = true;

    public bool newControls = true;
    public DataScript.Objective currentObjective = new DataScript.Objective(0, string.Empty, false, false, 0, 0, 0);

    public PlayerData014()
	{
		
	}
}

/// <summary>
/// Compact network message: position and rotation fit in a signed byte each (-128 to 127), score in
/// 0 to 65535.
/// </summary>
[Serializable]
class MessageRTMP
{
	public sbyte posX = 0;
	public sbyte posY = 0;
	public sbyte rotZ = 0;
	public ushort score = 0;
	public bool finished = false;

	public MessageRTMP()
	{

	}
}
#endregion
