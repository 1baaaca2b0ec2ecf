/*
 * Switches a group of images between two serialized sets. ImageSet(true) applies OnImage and
 * ImageSet(false) applies OffImage. Each entry sets its target's sprite and, when it has a text
 * object, fills that text with the menu string for its key and sets its colour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UtilImageOnOff : MonoBehaviour
{
	[Serializable]
	public class stImageSet {
		public Image m_TargetImg;
		public Sprite m_RegistSpr;
		public DownLoadTextGUI m_RegistTxt;
        public string m_RegistTxtKey;
		public Color32 m_RegistCLTxt;
	}
	
	[SerializeField]
	private stImageSet[] OnImage;
	[SerializeField]
	private stImageSet[] OffImage;
	
	public void ImageSet( bool value )
    {
		if(value == true)
        {
			ChangeImageSet(OnImage);
		}
        else
        {
			ChangeImageSet(OffImage);
		}
	}

	private void ChangeImageSet( stImageSet[] selectImageSet)
    {
		for( int i = 0 ; i < selectImageSet.Length ; ++i )
        {			
			selectImageSet[i].m_TargetImg.sprite = selectImageSet[i].m_RegistSpr;
			// Entries without a text object change only the sprite.
			if(selectImageSet[i].m_RegistTxt != null)
            {
				selectImageSet[i].m_RegistTxt.text.text = GlobalText.GetText( eTextFileId.Menu, selectImageSet[i].m_RegistTxtKey );
				selectImageSet[i].m_RegistTxt.text.color = selectImageSet[i].m_RegistCLTxt;
			}
		}	
	}
}
