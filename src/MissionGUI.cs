/*
 * Mission list panel that, on each Show, binds one row per mission under contentHolder, reusing
 * existing child rows by index and cloning cellItemTemplate for the rest; Refresh re-binds
 * existing rows only.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MissionGUI : UIFadeAnimate
{	
	public MissionItemView cellItemTemplate;
	public Transform contentHolder;

	public static MissionGUI instance;

    private void Awake()
    {
		instance = this;
    }

    public override void Show(Action callback = null)
    {
        base.Show(callback);
        // Each Show sets one row per mission under contentHolder, reusing the rows of an earlier Show.
        Init();
    }

	private void Init()
	{
		// Completion status is updated before rows read the missions.
		MissionsManager.Instance.CheckMissionCompleted();

		var currentMission = MissionsManager.Instance.Missions;

		var index = 0;

		foreach (BaseMission mission in currentMission)
		{
			// With two child rows and three missions, rows 0 and 1 are reused and row 2 is
			// instantiated.
			var itemView = index < contentHolder.childCount ? contentHolder.GetChild(index).GetComponent<MissionItemView>() : Instantiate(cellItemTemplate);
			itemView.gameObject.SetActive(true);
			itemView.transform.SetParent(contentHolder);
			itemView.transform.localScale = Vector3.one;
			itemView.Init(mission, index);
			index++;

		}
	}

	public void Refresh()
	{
		var currentMission = MissionsManager.Instance.Missions;

		var index = 0;

		foreach (BaseMission mission in currentMission)
		{
			// Needs at least as many child rows as missions, so Show must have run first.
			var itemView = contentHolder.GetChild(index).GetComponent<MissionItemView>();
			itemView.Init(mission, index);
			index++;
		}
	}

	public void Close()
	{
		Hide();
		GUIManager.instance.ShowHomeMenuGUI();
	}
}
