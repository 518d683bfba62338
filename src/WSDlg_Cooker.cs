/*
 * Slides this dialog between three fixed local positions with one shared TweenPosition. Each move
 * starts from wherever the object currently sits, so calling a move while another is still running
 * carries on smoothly instead of jumping back.
 */
using UnityEngine;

public class WSDlg_Cooker : MonoBehaviour
{
	public TweenPosition mTweenPos;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnDestroy()
	{
		Destroy(gameObject);
	}
	
	public void MoveToBottom()
	{
		if(mTweenPos)
		{
			// Starting from the live position rather than a stored one keeps the slide continuous.
			// Reset then rewinds the tween so that Play(true) runs the whole path forward again.
			mTweenPos.from = mTweenPos.transform.localPosition;
			mTweenPos.to = new Vector3(-160, 0, 0);
			mTweenPos.Reset();
			mTweenPos.Play(true);
		}
	}
	
	public void MoveToOutOfScreen()
	{
		if(mTweenPos)
		{
			mTweenPos.from = mTweenPos.transform.localPosition;
			mTweenPos.to = new Vector3(-160, -400, 0);
			mTweenPos.Reset();
			mTweenPos.Play(true);
		}
	}
	
	public void MoveToCenter()
	{
		if(mTweenPos)
		{
			mTweenPos.from = mTweenPos.transform.localPosition;
			mTweenPos.to = new Vector3(80, 0, 0);
			mTweenPos.Reset();
			mTweenPos.Play(true);
		}
	}
}
