/*
 * Restart prompt. Init finds its labels by child path, sets the message, the fixed OK and Cancel
 * captions and the callbacks. Confirm runs the yes callback and reloads scene 0, while cancel runs
 * the no callback and closes only the popup.
 */
using UnityEngine;

public class dlg_GameRestart : MonoBehaviour
{
    private UILabel m_txt_Contet;

    private vDelegate m_dgYes;
    private vDelegate m_dgNo;

    public void Init(eMsgBoxType eType, string strContent, vDelegate dgYes, vDelegate dgNo)
    {
        // Requires a direct child named txt_Content that carries a UILabel.
        m_txt_Contet = base.transform.FindChild("txt_Content").GetComponent<UILabel>();
        m_txt_Contet.text = strContent;

        m_dgYes = dgYes;
        m_dgNo = dgNo;

		UILabel lblYesLabel = null;
		UILabel lblNoLabel = null;
		
		Transform yesTransform = transform.FindChild("Scale/BTN_Confirm/Label");
		if (yesTransform)
		{
			lblYesLabel = yesTransform.GetComponent<UILabel>();
		}

		Transform noTransform = transform.FindChild("Scale/BTN_Cancle/Label");
		if (noTransform)
		{
			lblNoLabel = noTransform.GetComponent<UILabel>();
		}

		//---------------------------------------

		if (lblYesLabel)
		{
			lblYesLabel.text = "OK";
		}

		if (lblNoLabel)
		{
			lblNoLabel.text = "Cancel";
		}
    }

    private void BTN_Confirm()
    {
        if (m_dgYes != null)
            m_dgYes();

        // Reloads the first scene in the build list after the yes callback has run.
        Application.LoadLevel(0);
    }

    private void BTN_Cancle()
    {
        if (m_dgNo != null)
            m_dgNo();
        Destroy(transform.gameObject);
    }
}
