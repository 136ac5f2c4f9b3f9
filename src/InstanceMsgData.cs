/*
 * A short on-screen message. Open sets the text and plays the open animation, then waits for the
 * given duration, plays the close animation and destroys the message's parent object.
 */
using UnityEngine;
using TbdasDefine;

public class InstanceMsgData : MonoBehaviour 
{
	float _duration = 1;
	
	public void Open(string msg, float duration)
	{
		_duration = duration;
			
		UILabel label = transform.FindChild("Msg").GetComponent<UILabel>();
		label.text = msg;
		
		AnimationSequence clip = this.gameObject.AddComponent<AnimationSequence>();
		clip.PlaySequence("InstanceMsgOpen", callBackOpen);
	}
	
	void  callBackOpen(GameObject obj)
	{
		Invoke("CloseWaiting", _duration);
	}
	
	void CloseWaiting()
	{
		AnimationSequence clip = this.gameObject.GetComponent<AnimationSequence>();
		// The open-sequence component is removed before a new one is added for the close sequence.
		DestroyImmediate(clip);
		clip = this.gameObject.AddComponent<AnimationSequence>();
		clip.PlaySequence("InstanceMsgClose", callBackDestroy);
	}
	
	void callBackDestroy(GameObject obj)
	{
		Destroy(obj.transform.parent.gameObject);
	}
}
