using System;
using UnityEngine;

/// <summary>
/// A Futile container holding one level button plus an optional honours or locked mark sprite, and
/// forwarding the button's release as its own event.
/// </summary>
public class CMarkButton : FContainer
{
	
	// vars
	MarkType _mark;
	FButton _button;
	public FSprite _spriteMark; 	// star or padlock image
	string _markHonors;
	string _markLocked;
	public bool ReplaceLockedButton;		// if the button should have a new image
	
	
	public CMarkButton(float x, float y, string label, int data, string buttonNormal, string buttonOver, string markHonors, string markLocked)
	{ 
		// create button
		_button = new FButton(buttonNormal, buttonOver, "ClickSound");
		// add label, crayon letters
		if (label != String.Empty){
			_button.AddLabel("DKCrayonCrumble", label, Color.black);	
		}
		
		_button.SignalRelease += HandleButtonRelease;
		
		AddChild(_button);
		
		// data
		this.data = data;
		
		// pos
		this.x = x;
		this.y = y;
		
		_markHonors = markHonors;
		_markLocked = markLocked;
		
		ReplaceLockedButton = false;
	}
	
	
	// event button release, plays click sound
	public event Action<CMarkButton> _buttonSignalRelease;
	public Action<CMarkButton> ButtonSignalRelease
	{
		// Setter only adds a handler; assigning never replaces earlier ones, and there is no way
		// to read or remove them here.
		set  { _buttonSignalRelease += value; }
	}
	void HandleButtonRelease(FButton button)
	{
		// do the event if we have one
		if (_buttonSignalRelease != null) _buttonSignalRelease(this);
		// Listeners are cleared after the first release, so each subscription fires at most once
		// and must be added again for the next tap.
		_buttonSignalRelease = null;
		// audio is handled externally
		
	}
	
	
	// get the FButton for this, so we can apply animations
	public FButton Button
	{
		get { return _button; }
	}
	
	
	public MarkType Mark
	{
		get { return _mark; }
	 	set
		{ 
			
			// Setting the same mark again does nothing, so no duplicate mark sprite is added.
			if (_mark != value)
			{				
				_mark = value;
				
				// reset the sprite image
				if (_spriteMark != null)
				{
					// Only detaches the old mark; _spriteMark still points at it, so a later None
					// leaves the reference but no visible mark.
					_spriteMark.RemoveFromContainer();
				}
				
				// if not locked, enable button
				if (value == MarkType.None)
				{
				 	_button.Enabled = true;		
				}
				
				// if honors, don't disable button, just add star
				if (value == MarkType.Honors)
				{
				 	_button.Enabled = true;	
					
					// An empty image name means no star is drawn, but the button is still enabled.
					if (_markHonors != String.Empty)
					{
						_spriteMark = new FSprite(_markHonors);
						// offset from the button by part of its width and height
						_spriteMark.x = _button.x + _button.sprite.width * 0.3f; 
						_spriteMark.y = _button.y + _button.sprite.height * 0.2f; 
						
						AddChild(_spriteMark);
					}
				}
				
				// if locked, disable button and set to locked image
				if (value == MarkType.Locked)
				{
					// if replacing image 
					if (ReplaceLockedButton)
					{
						// remove the button we have and create a new one
						_button.RemoveFromContainer();
						
						// The replacement has no label, no click sound and no release handler, so
						// taps on it are never reported.
						_button = new FButton(_markLocked);
						_button.Enabled = false;
						
						AddChild(_button);
					}
				 	
										
					// else only add sprite image
					if (!ReplaceLockedButton)
					{
						_spriteMark = new FSprite(_markLocked);
						// offset from the button by part of its width and height
						_spriteMark.x = _button.x + _button.sprite.width * 0.3f; 
						// The padlock sits below centre (minus 0.2 of the height) while the star
						// sits above it.
						_spriteMark.y = _button.y - _button.sprite.height * 0.2f; 
						
						AddChild(_spriteMark);
					}
				}
			}
		}
	}
}
