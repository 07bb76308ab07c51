/*
 * Keeps an Image's fill amount equal to a 0–1 progress value, in edit mode as well, and can raise
 * that value linearly over a given time. SetProgressValue sets the rate, FixedUpdate advances the
 * value, and Update copies it onto the bar every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{

    public Image bar;


    private bool m_isPlayBar = false;
    private float m_curTime = 0;
    private float m_targetTime = 0;
    private float m_oneTime = 0;
    private float m_curValue = 0;


    [Range(0.0f,1.0f)]
    [SerializeField]
    private float m_progress;

    public float progress
    {
        get { return m_progress; }
        set
        {
            if (m_progress != value)
            {
                m_progress = value;
                UpdateProgress();
            }
        }
    }

    // Use this for initialization
    void Start()
    {

        if (bar)
        {
            // The fill amount only takes effect on a Filled image.
            bar.type = Image.Type.Filled;
        }

    }

    // Update is called once per frame
    void Update()
    {
        UpdateProgress();
    }

    void UpdateProgress()
    {
        if (bar)
        {
            bar.fillAmount = this.progress;
        }
    }

    public void SetProgressValue(float time,float v)
    {
        // Only rises: a target below the current value is ignored. For example, going from 0.2 to
        // 0.8 over 2 s gives a rate of 0.3 per second.
        m_curValue = m_progress;
        if (m_curValue > v)
        {
            return;
        }
        var value = v - m_curValue;
        this.m_oneTime = value / time;
        this.m_curTime = 0;
        this.m_targetTime = time;
        this.m_isPlayBar = true;
    }

    void FixedUpdate()
    {
        if (m_isPlayBar)
        {
            m_curTime += Time.deltaTime;
            // Written to the field directly, bypassing the setter; Update pushes it to the bar.
            this.m_progress = m_curTime * m_oneTime + m_curValue;

            if (this.m_curTime >= this.m_targetTime)
            {
                m_isPlayBar = false;
            }
        }
    }
}
