/*
 * Connects UI input fields to the game controller's shared settings object. Start fills every
 * field from the current settings, and ChangeValue parses the seven integer fields back into those
 * settings. The camera position and rotation fields are only filled for display and are not
 * written back here.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsChanger : MonoBehaviour
{
    public InputField moveSpeed;
    public InputField rotateSpeed;
    public InputField jumpForce;
    public InputField miniCubeForce;
    public InputField bigCubeForce;
    public InputField slowMotionTime;
    public InputField BoosterForce;
    public InputField cameraPosx;
    public InputField cameraPosy;
    public InputField cameraPosz;
    public InputField cameraRotx;
    public InputField cameraRoty;
    public InputField cameraRotz;
    public InputField cameraRotw;
    public Toggle toggle;
    public GameController _gm;
  
    /// <summary>
    /// Reads _gm._settings directly, so _gm and its settings must be assigned before this runs.
    /// Numbers are turned into text with the current culture's formatting.
    /// </summary>
    private void Start()
    {
        moveSpeed.text = _gm._settings.moveSpeed.ToString();
        rotateSpeed.text = _gm._settings.rotateSpeed.ToString();
        jumpForce.text = _gm._settings.jumpForce.ToString();
        miniCubeForce.text = _gm._settings.miniCubeForce.ToString();
        bigCubeForce.text = _gm._settings.bigCubeForce.ToString();
        slowMotionTime.text = _gm._settings.slowMotionWait.ToString();
        BoosterForce.text = _gm._settings.boosterJumpForce.ToString();
        cameraPosx.text = _gm._settings.cameraPosition.x.ToString();
        cameraPosy.text = _gm._settings.cameraPosition.y.ToString();
        cameraPosz.text = _gm._settings.cameraPosition.z.ToString();
        cameraRotx.text = _gm._settings.cameraRotation.x.ToString();
        cameraRotx.text = _gm._settings.cameraRotation.x.ToString();
        cameraRoty.text = _gm._settings.cameraRotation.y.ToString();
        cameraRotz.text = _gm._settings.cameraRotation.z.ToString();
        cameraRotw.text = _gm._settings.cameraRotation.w.ToString();
    }
    /// <summary>
    /// Parses the fields in order and stores each one as soon as it parses. If any text is not a
    /// valid integer or is out of int range, the exception is swallowed, so earlier settings keep
    /// their new values and later ones keep their old values. For example, with jumpForce holding
    /// "abc", moveSpeed and rotateSpeed are updated, but jumpForce through boosterJumpForce stay
    /// unchanged.
    /// </summary>
    public void ChangeValue()
    {
        try
        {
            _gm._settings.moveSpeed = System.Convert.ToInt32(moveSpeed.text);
            _gm._settings.rotateSpeed = int.Parse(rotateSpeed.text);
            _gm._settings.jumpForce = int.Parse(jumpForce.text);
            _gm._settings.miniCubeForce = int.Parse(miniCubeForce.text);
            _gm._settings.bigCubeForce = int.Parse(bigCubeForce.text);
            _gm._settings.slowMotionWait = int.Parse(slowMotionTime.text);
            _gm._settings.boosterJumpForce = int.Parse(BoosterForce.text);
        }
        catch 
        {
           
        }
       
    }
    
}
