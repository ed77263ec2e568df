/*
 * Shows the current user's name and profile image on every assigned Text and Image. Start reads
 * the UserStats singleton, fills them once and refills the images whenever the profile image
 * changes; if the singleton is missing, it only logs a message.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInfoGUI : MonoBehaviour
{
	private UserStats userStats;
	[SerializeField]
	private Text[] uiName;
	[SerializeField]
	private Image[] uiProfileImage;

	private void Start()
	{
		if(UserStats.Instance==null)
		{
			Debug.Log("currentUserStats doesnt exist");
			return;
		}
		userStats =  UserStats.Instance;
		EditName();
		EditProfilePicture();
		userStats.OnChangeProfileImage +=EditProfilePicture;
	}

	
	public void EditName()
	{
		for (int i = 0; i < uiName.Length; i++) 
		{
			uiName[i].text = userStats.PlayerName;
		}
	}
	public void EditProfilePicture()
	{
		
		for (int i = 0; i < uiProfileImage.Length; i++) 
		{
			uiProfileImage[i].sprite = userStats.ProfileImage;
		}
	}
}
