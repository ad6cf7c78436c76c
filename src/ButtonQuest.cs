using UnityEngine;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Quests;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.EventSystems;

/// <summary>
/// Opens the game-service quest list and turns claimed milestone payloads into coins.
/// </summary>
public class ButtonQuest : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

public GameObject buttonBackground;
public GameObject buttonImage;
static System.Action<QuestAcceptStatus, IQuest> um;

void Start() {
}

public void OnClick()
{
	if(Application.internetReachability == NetworkReachability.NotReachable)
	{
		Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.", 0, -1);
	} else
	{
		if(Social.localUser.authenticated)
		{
			ViewQuests();
		} else {
			// Sign-in code 6 is the quest button's counterpart to the multiplayer codes 3 to 5.
			GameObject.FindGameObjectWithTag("DataObject").GetComponent<DataScript>().SignIn(6);
		}	
	}
}

public void OnPointerEnter(PointerEventData eventData)
{
	buttonBackground.GetComponent<UnityEngine.UI.Image>().enabled = true;
	// All three objects are cancelled by object so a half-finished exit tween cannot disable the
	// background mid fade-in.
	LeanTween.cancel(buttonImage);
	LeanTween.cancel(buttonBackground);
	LeanTween.cancel(gameObject);
	LeanTween.scale(gameObject, Vector3.one * 0.67f, 0.15f);
	LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f);
	LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1f, 0.15f);
}

public void OnPointerExit(PointerEventData eventData)
{
	LeanTween.cancel(buttonImage);
	LeanTween.cancel(buttonBackground);
	LeanTween.cancel(gameObject);
	LeanTween.scale(gameObject, Vector3.one * 0.6f, 0.2f);
	LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f);
	LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0f, 0.2f).setOnComplete(() => {
		buttonBackground.GetComponent<UnityEngine.UI.Image>().enabled = false;
	});
}

public void ViewQuests()
{
	if(Social.localUser.authenticated)
	{
		PlayGamesPlatform.Instance.Quests.ShowAllQuestsUI(
		(QuestUiResult result, IQuest quest, IQuestMilestone milestone) =>  {
			if(result == QuestUiResult.UserRequestsQuestAcceptance)
			{
					// User accepted a quest - we like that. Now we can tell play games we accept it too.
				AcceptQuest(quest);
			}
			if(result == QuestUiResult.UserRequestsMilestoneClaiming)
			{
					// User tapped on a milestone - we claim it for them.
				ClaimMilestone(milestone);
			}
			});
	}
}

private void AcceptQuest(IQuest toAccept)
{
	if(Social.localUser.authenticated)
	{
		// A failed accept is only logged; the player has to accept again from the quest UI.
		PlayGamesPlatform.Instance.Quests.Accept(toAccept, (status, quest) => {
				if(status == QuestAcceptStatus.Success)
				{
					Debug.Log("Quest accepted by user with status: " + status);
				} else {
					// There was an error, Google Play Games Services can't accept a quest at
					// this current time. We can try again later.
					Debug.Log("Quest couldn't be accepted by user. Status: " + status);
				}
			});
	}
}

private void ClaimMilestone(IQuestMilestone toClaim)
{
	if(Social.localUser.authenticated)
	{
		PlayGamesPlatform.Instance.Quests.ClaimMilestone(toClaim, (status, quest, milestone) => {
			if(status == QuestClaimMilestoneStatus.Success)
			{
					// The milestone's payload holds the reward in in-game currency.
				Debug.Log("Milestone claimed by user with status: " + status);
				ProcessRewardData(milestone.CompletionRewardData);
				} else {
					// There was an error, Google Play Games Services can't claim a milestone at
					// this current time. We can try again later.
					Debug.Log("Milestone couldn't be claimed by user. Status: " + status);
				}
			});
	}
}

void SaveRewardDataFile()
{
	BinaryFormatter bf = new BinaryFormatter();
	FileStream file = File.Create("/Users/Meldalix/Desktop/Project/Unity 4 Projects/Soar/Extras/Data Files/RewardData.fg");
	RewardData data = new RewardData();
	data.rewardAmount = 50;
	bf.Serialize(file, data);
	file.Close();
	if(DataScript.instance && DataScript.instance.loggingEnabled) { Debug.Log("Reward data file created!"); }
}

/// <summary>
/// Writes the milestone payload to a temporary file, reads back one RewardData and credits its
/// amount as coins, then deletes the file.
/// </summary>
void ProcessRewardData(byte[] rewardData)
{
	File.WriteAllBytes(Application.persistentDataPath + "/RewardData.fg", rewardData);
	if(File.Exists(Application.persistentDataPath + "/RewardData.fg"))
	{
		BinaryFormatter bf = new BinaryFormatter();
		// The binder only lets RewardData be deserialized and throws for any other type name.
		bf.Binder = new RewardDataBinder();
		RewardData data;
		using(FileStream file = File.Open(Application.persistentDataPath + "/RewardData.fg", FileMode.Open))
		{
			data = (RewardData) bf.Deserialize(file);
		}

		// A payload that cannot be deserialized throws above, so no coins are credited and the file
		// is left behind.
		DataScript.instance.EarnCoin(data.rewardAmount, true);
		Debug.Log("Got the reward for the quest. " + "Rewarded Points: " + data.rewardAmount);
	}
	File.Delete(Application.persistentDataPath + "/RewardData.fg");
}
}

[System.Serializable]
class RewardData
{
	public int rewardAmount;
}

/// <summary>
/// Allows only the RewardData type when deserializing, matched by its full name.
/// </summary>
sealed class RewardDataBinder : SerializationBinder
{
	public override System.Type BindToType(string assemblyName, string typeName)
	{
		if(typeName == typeof(RewardData).FullName) { return typeof(RewardData); }
		throw new SerializationException("Unexpected type in reward data: " + typeName);
	}
}
