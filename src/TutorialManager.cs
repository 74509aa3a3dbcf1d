/*
 * Shows its child objects one at a time as tutorial pages while a configured set of other objects
 * stays hidden. Passing the last page stores "Tutorial" as 1 in PlayerPrefs. After that, enabling
 * this object restores the hidden objects and hides this one at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TutorialManager : MonoBehaviour
{
	List<GameObject> m_TutorialList=new List<GameObject>();

	int m_CurrentTutorial;
	[SerializeField]GameObject[] m_DisabledObjects;
	static TutorialManager _instance;
	public static TutorialManager Instance{get{if(_instance==null) {_instance = FindObjectOfType<TutorialManager> (); } return _instance;}}
	
	void OnEnable ( )
	{
		if(PlayerPrefs.GetInt("Tutorial")==1)
		{
			for(int i=0 ; i<m_DisabledObjects.Length ; i++)
			{
				m_DisabledObjects [ i ].SetActive (true);
			}
			gameObject.SetActive(false);
		}
		else
		{
			for(int i=0 ; i<m_DisabledObjects.Length ; i++)
			{
				m_DisabledObjects [ i ].SetActive (false);
			}
			gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Pages are the direct children, in hierarchy order.
	/// </summary>
	void Awake()
	{	foreach(Transform child in transform)
		{
			m_TutorialList.Add(child.gameObject);
		}
	}
	public void UpdateTutorial()
	{
		m_CurrentTutorial++;
		// With 3 pages, the third call makes the index 3, which ends the tutorial and reports the
		// achievement.
		if(m_CurrentTutorial>= m_TutorialList.Count)
		{
			for(int i=0 ; i<m_DisabledObjects.Length ; i++)
			{
				m_DisabledObjects [ i ].SetActive (true);
			}
			gameObject.SetActive(false);
			PlayerPrefs.SetInt("Tutorial",1);
			GPGSManager.Instance.TutorialCompleted ();
		}
		else
		{
			m_TutorialList[m_CurrentTutorial-1].SetActive(false);
			m_TutorialList[m_CurrentTutorial].SetActive(true);
		}
	}
	public void PreviousTutorial()
	{
		m_CurrentTutorial--;
		m_TutorialList[m_CurrentTutorial+1].SetActive(false);
		m_TutorialList[m_CurrentTutorial].SetActive(true);
	}
}
