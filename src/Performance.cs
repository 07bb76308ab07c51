/*
 * Drives the dancers' Animator states, building each state name from the dancer's GameObject name,
 * GameData.instance.hairStyle and entries of GameData.instance.danceList. A dance runs as a chain.
 * Dancing plays the clip at the dancer's own counter, and the animation event OnDanceEnd advances
 * that counter and calls Dancing again until maxClip clips have played, then calls the virtual
 * OnAllDanceEnd. In rehearsal mode the chain stops after one clip and OnRehearsalEnd returns the
 * dancer to breathing; feedback clips likewise end through OnFeedbackEnd in Breath.
 */
using UnityEngine;
using System;

public class Performance : BaseLayer
{
    /// <summary>
    /// The number of clips per performance. The counters index danceList from 0 to 5, so it needs
    /// at least six entries.
    /// </summary>
    protected const int maxClip = 6;
	/// <summary>
	/// One flag serves all dancers and every Dancing call writes it, so the most recent call
	/// decides how every dancer's OnDanceEnd behaves.
	/// </summary>
	private bool isRehearsal;
    /// <summary>
    /// Per-dancer clip counters. Only the leader's can be set from outside, through a rehearsal
    /// call.
    /// </summary>
    protected int danceClipIndexLeader = 0;
    protected int danceClipIndexRed = 0;
    protected int danceClipIndexDark = 0;

    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {

    }

    protected void Feedback(Animator player)
    {
        string[] animNames = { "meangirl_lead_feedback1", "meangirl_lead_feedback2" };
        // Random.Range with int arguments excludes 2, so this picks index 0 or 1.
        string clipName = animNames[UnityEngine.Random.Range(0, 2)];
        string animName = string.Empty;

        //TAG: 发型
        string hairstyle = GameData.instance.hairStyle;


        if (hairstyle.Length == 0)
        {
            // An empty hairstyle falls back to "1", which gives for example
            // "meangirl_lead_feedback1_hairstyle1".
            hairstyle = "1";
        }

        animName = clipName + "_hairstyle" + hairstyle;

        player.Play(animName);
    }

    //Event method.
    public void OnFeedbackEnd(GameObject player)
    {
        Breath(player);
    }

    protected void Breath(GameObject player)
    {
        string animName = string.Empty;
        switch (player.name)
        {
            case "meangirl_lead":
                {
                    //TAG: 发型
                    string hairstyle = GameData.instance.hairStyle;

                    if (hairstyle.Length == 0)
                    {
                        hairstyle = "1";
                    }

                    animName = "meangirl_lead_breath_hairstyle" + hairstyle;
                    break;
                }

            case "meangirl_lead_dark":
            case "meangirl_lead_red":
                {
                    // The dark and red dancers share a single breathing state.
                    animName = "meangirl_dark_breath";
                    break;
                }
        }

        // Any other player name leaves animName empty.
        player.GetComponent<Animator>().Play(animName);
    }

    protected void BreathAndCloseEye(GameObject player)
    {
        string animName = string.Empty;
        switch (player.name)
        {
            case "meangirl_lead":
                {
                    //TAG: 发型
                    string hairstyle = GameData.instance.hairStyle;

                    if (hairstyle.Length == 0)
                    {
                        hairstyle = "1";
                    }

                    // Only the leader has a closed-eye state; any other name leaves animName
                    // empty.
                    animName = "meangirl_lead_breath_closeeye_hairstyle" + hairstyle;
                    break;
                }
        }

        player.GetComponent<Animator>().Play(animName);
    }

    protected void Dancing(GameObject player, int danceClipIndex = 0, bool isRehearsal = false)
    {
		this.isRehearsal = isRehearsal;
		if (isRehearsal) {
			// The argument is used only in rehearsal; otherwise the stored counter picks the clip.
			danceClipIndexLeader = danceClipIndex;
		}
        string animName;
        string hairstyle;

        switch (player.name)
        {
            case "meangirl_lead":
                {
                    hairstyle = GameData.instance.hairStyle;

                    if (isRehearsal)
                    {
                        if (hairstyle.Length == 0)
                        {
                            hairstyle = "1";
                        }
                    }
                    else
                    {
                        if (hairstyle.Length == 0)
                        {
                            hairstyle = "1";
                        }
                    }


                    // When the entry is 1, hairstyles "3" and "4" swap. For example, danceList[0]
                    // = 1 with hairStyle "3" plays "meangirl_lead_dancing_001_hairstyle4", with D3
                    // padding the number to three digits.
                    if (GameData.instance.danceList[danceClipIndexLeader] == 1)
                    {
                        if (hairstyle == "3")
                        {
                            hairstyle = "4";
                        }
                        else if (hairstyle == "4")
                        {
                            hairstyle = "3";
                        }
                    }
                    animName = "meangirl_lead_dancing_" + string.Format("{0}", GameData.instance.danceList[danceClipIndexLeader].ToString("D3")) + "_hairstyle" + hairstyle;
                    player.GetComponent<Animator>().Play(animName);
                    break;
                }

            case "meangirl_lead_dark":
                {
                    animName = "meangirl_dark_dancing_" + string.Format("{0}", GameData.instance.danceList[danceClipIndexDark].ToString("D3"));
                    player.GetComponent<Animator>().Play(animName);
                    break;
                }
            case "meangirl_lead_red":
                {
                    // The red dancer plays the dark clip names but steps through them with its own
                    // counter.
                    animName = "meangirl_dark_dancing_" + string.Format("{0}", GameData.instance.danceList[danceClipIndexRed].ToString("D3"));
                    player.GetComponent<Animator>().Play(animName);
                    break;
                }
        }
    }

    //Event method.
    public void OnDanceEnd(GameObject player)
    {
        switch (player.name)
        {
            case "meangirl_lead":
				if (isRehearsal) {
					OnRehearsalEnd (player);
				} else {
					// For example, after the sixth clip the counter goes from 5 to 6, and since 6
					// >= maxClip OnAllDanceEnd runs; a lower count plays the next clip instead.
					danceClipIndexLeader++;

					if (danceClipIndexLeader >= maxClip)
					{
						OnAllDanceEnd(player);
					}
					else
					{
						// Calling with the defaults keeps the chain out of rehearsal mode.
						Dancing(player);
					}
				}
                break;
            case "meangirl_lead_dark":
                if (isRehearsal) {
					OnRehearsalEnd (player);
				} else {
					danceClipIndexDark++;

					if (danceClipIndexDark >= maxClip)
					{
						OnAllDanceEnd(player);
					}
					else
					{
						Dancing(player);
					}
				}
                break;
            case "meangirl_lead_red":
				if (isRehearsal) {
					OnRehearsalEnd (player);
				} else {
					danceClipIndexRed++;

					if (danceClipIndexRed >= maxClip)
					{
						//演出舞蹈结束
						OnAllDanceEnd(player);
					}
					else
					{
						Dancing(player);
					}
				}
                break;
        }


    }

    /// <summary>
    /// 一系列舞蹈(6个)动作一系列全部播放结束.
    /// </summary>
    /// <param name="player">Player.</param>
    protected virtual void OnAllDanceEnd(GameObject player)
    {
		// A speed of 0 holds the dancer on its current frame.
		player.GetComponent<Animator> ().speed = 0;
    }

	/// <summary>
	/// By default the dancer goes back to its breathing loop after one rehearsal clip.
	/// </summary>
	protected virtual void OnRehearsalEnd(GameObject player) {
		//1次排练播放完毕。
		Breath (player);

	}

}
