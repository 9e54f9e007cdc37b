/*
 * Shows thank-you text from XML record 1 and destroys itself when closed.
 */
using UnityEngine;

public class ThanksPopup : MonoBehaviour
{
	private void Start()
	{
		XmlArtistPost xmlArtistPost = XmlModel.Get<XmlArtistPost>(1);
		UILabel description = UnityHelper.GetLabel(transform, "Description");
		// The text stores two-character "\n" sequences, which are turned into real line breaks.
		description.text = xmlArtistPost.thank_dec.Replace("\\n","\n");
		
		UIButton close = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(close.onClick, OnClickClose);
	}
	
	private void OnClickClose()
	{
		Destroy(gameObject);
	}
}
