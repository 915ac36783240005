/*
 * Shows a yes/no popup and waits until the canvas calls PopupDone with the answer. The answer is
 * written to three global int variables as soon as it arrives. Finish then fires the "popup" key
 * event only for yes, and hides the popup in either case.
 */
using UnityEngine;

public class PopupGSC : GameScriptCommand
{
    public delegate void PopupDoneDelegate(bool bYesNo);

    protected bool bDone;
    protected bool bResult;
    protected string Caption;

	public PopupGSC(string C )
	{
        Caption = C;
    }

    override protected void Begin()
    {
        CanvasManager.Instance.Popup(Caption, PopupDone);
        bResult = false;
        bDone = false;
    }

    override protected bool DoUpdate(float DT)
    {
        return !bDone;
    }

    protected void PopupDone(bool bYesNo)
    {
        bDone = true;
        bResult = bYesNo;
        // Yes sets popupYanswer, popupNanswer and popupresponse to 1, 0, 1, and no sets them to 0,
        // 1, 0. So popupresponse always equals popupYanswer.
        if (bResult == true)
        {
            VariableManager.Instance.SetInt("popupYanswer", 1, null, true);
            VariableManager.Instance.SetInt("popupNanswer", 0, null, true);
            VariableManager.Instance.SetInt("popupresponse", 1, null, true);
        }
        else
        {
            VariableManager.Instance.SetInt("popupYanswer", 0, null, true);
            VariableManager.Instance.SetInt("popupNanswer", 1, null, true);
            VariableManager.Instance.SetInt("popupresponse", 0, null, true);
        }
    }

    override protected void Finish()
    {
        // Returns True if yes, false if not
        if (bResult == true)
        {
			KeyManager.Instance.TriggerEvent( "popup" );
        }
        
        CanvasManager.Instance.HidePopup();
    }

	override protected System.Type GetCommandType()
	{
		return typeof(PopupGSC);
    }
}
