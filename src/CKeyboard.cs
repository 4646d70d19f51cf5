using UnityEngine;


/// <summary>
/// Class wrapper for Unity TouchScreenKeyboard
/// </summary>
public class CKeyboard
{   
    private TouchScreenKeyboard _keyboard;
 
   /// <summary>
   /// Initializes a new instance of the <see cref="CKeyboard"/> class.
   /// </summary>
   /// <param name='text'>
   /// Text.
   /// </param>
   /// <param name='autocorrection'>
   /// Autocorrection.
   /// </param>
   /// <param name='multiline'>
   /// Multiline.
   /// </param>
   /// <param name='secure'>
   /// Secure.
   /// </param>
   /// <param name='alert'>
   /// Alert.
   /// </param>
   /// <param name='textPlaceholder'>
   /// Text placeholder.
   /// </param>
    public CKeyboard(string text, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
    {
        // The on-screen keyboard is shown as soon as the wrapper is constructed; all instance
        // members forward to this handle.
        _keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default, autocorrection, multiline, secure, alert, textPlaceholder);
    }
    
    /// <summary>
    /// Checks if keyboard is visible (created)
    /// </summary>
    /// <value>
    /// <c>true</c> if visible; otherwise, <c>false</c>.
    /// </value>
    public static bool visible
    {
    	get
    	{
    	   // Static: reports whether any on-screen keyboard is showing, not this particular
    	   // instance.
    	   return TouchScreenKeyboard.visible;
    	}
    }
    
    /// <summary>
    /// Active
    /// </summary>
    public bool active
    {
        get
        {
            return _keyboard.active;
        }
        set
        {
        	_keyboard.active = value;
        }
    }
    
    /// <summary>
    /// Text
    /// </summary>
    public string text
    {
        get
        {
            return _keyboard.text;
        }
        set
        {
            _keyboard.text = value;
        }
    }
    
    /// <summary>
    /// Indicates if the Keyboard has been closed using 'done'
    /// </summary>
    /// <value>
    /// <c>true</c> if done; otherwise, <c>false</c>.
    /// </value>
    public bool done
    {
        get
        {   
            return _keyboard.done;
        }
    }
    
    
     
    /// <summary>
    /// Opens the keyboard
    /// </summary>
    /// <returns>
    /// A CKeyboard.
    /// </returns>
   /// <param name='text'>
   /// Text.
   /// </param>
   /// <param name='autocorrection'>
   /// Autocorrection.
   /// </param>
   /// <param name='multiline'>
   /// Multiline.
   /// </param>
   /// <param name='secure'>
   /// Secure.
   /// </param>
   /// <param name='alert'>
   /// Alert.
   /// </param>
   /// <param name='textPlaceholder'>
   /// Text placeholder.
   /// </param>
    public static CKeyboard Open(string text, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
    {
        // Equivalent to calling the constructor, which already opens the keyboard.
        return new CKeyboard(text, autocorrection, multiline, secure, alert, textPlaceholder);
    }
}
