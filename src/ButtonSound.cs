/*
 * Plays the clip once on click if Sound is 0 and the button is enabled.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour
{
	public AudioClip sound;
	
	void OnClick()
	{
		if(PlayerData.Sound == 0)
		{
			if(GetComponent<UIButton>().enabled)
				Global.soundAudio.PlayOneShot(sound,1);
		}
	}
}
