/*
 * A popup panel that hides itself when the mouse or first touch is released outside it. ToggleMenu
 * shows or hides it, and on showing it starts a 0.2-second delay so that Update ignores the
 * release that opened it. CheckMenu then leaves the menu open for taps on its own children and
 * during the tutorial.
 */
using UnityEngine;

public class GlobalSubMenu : MonoBehaviour
{
	float _touchDelayTime;
	bool _isShow;
	
	void Update()
	{		
		if(!_isShow)
		{
			return;
		}
		
		if(_touchDelayTime > 0)
		{
			_touchDelayTime -= Time.deltaTime;
			if(_touchDelayTime < 0 )
			{
				_touchDelayTime = 0;
			}
			return;
		}
		
		if(Application.isEditor)
		{
			if(Input.GetMouseButtonUp(0))
			{
				CheckMenu();
			}
		}			
		else
		{
            if (Input.touchCount > 0)
            {    
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    CheckMenu();
                }
			}
		}
	}
	
	void CheckMenu()
	{
		if(!_isShow)
		{
			return;
		}

		if(UICamera.lastHit.collider == null)
		{
			return;
		}

		// A hit whose collider's parent has the same name as this object counts as a tap inside
		// the menu, so the menu stays open; only the direct parent is compared.
		if(UICamera.lastHit.collider.transform.parent != null && UICamera.lastHit.collider.transform.parent.name.Equals(this.gameObject.name))
		{
			return;
		}
		
		if(Tutorial.IsTutorial())
		{
			return;
		}		

		HideMenu();
    }	
    
	public void HideMenu()
	{
		_isShow = false;
		this.gameObject.SetActive(false);
		_touchDelayTime = 0;
	}
	
	public void ToggleMenu()
	{
		_isShow = !_isShow;
		this.gameObject.SetActive(_isShow);
		
		if(_isShow)
		{
			_touchDelayTime = 0.2f;
		}
	}
}
