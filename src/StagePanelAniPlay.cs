/*
 * Holds three inspector-assigned image arrays; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class StagePanelAniPlay : MonoBehaviour
{
	public Image[] jungleMainImageSet;
	public Image[] islandMainImageSet;
	public Image[] southpoleMainImageSet;



	void Start ()
    {
		
		
	}
	
	void Update ()
    {
		
	}
}
