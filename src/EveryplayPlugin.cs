/*
 * Wraps the Everyplay recorder in a single persistent Unity component that starts, stops, pauses
 * and shares gameplay recordings. GetInstance creates a GameObject on first use, and Awake of the
 * first instance stores itself and survives scene loads. Start subscribes to Everyplay's events
 * only on supported devices. It forwards start, stop, pause and resume to the OnRecordingChanged
 * delegate as true or false. A replay counts as available from the RecordingStarted event until
 * StartRecording or ResetRecording clears it.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class EveryplayPlugin : MonoBehaviour {

    public delegate void onRecordingChanged(bool started);
    private static EveryplayPlugin s_instance;

	private bool m_hasReplay = false;
    /// <summary>
    /// Action to run when Everyplay reports it is ready; only one is held, so a later
    /// CheckReadyForRecording replaces an earlier one still waiting.
    /// </summary>
    private DisposableAction m_gotReady = null;
	public onRecordingChanged OnRecordingChanged;

    public static EveryplayPlugin GetInstance() {

        if (s_instance == null) {

            var go = new GameObject("EveryplayPlugin");
            // AddComponent runs Awake at once, which sets s_instance before the return below.
            go.AddComponent<EveryplayPlugin>();
        }

        return s_instance;
    }

	void Awake () {
	    if (s_instance == null)
        {
            s_instance = this;      
            DontDestroyOnLoad(gameObject);
        }
	}
    
	public void Start (){
		
		Everyplay.SetDisableSingleCoreDevices(true);

		if (Everyplay.IsSupported ()) {
            Everyplay.ReadyForRecording += OnReadyForRecording; 			

			Everyplay.RecordingStarted += OnRecordingStarted;
			Everyplay.RecordingStopped += OnRecordingStoppedd;

			Everyplay.WasClosed += delegate() {
				Debug.Log ("EVERYPLY was closed");
			};

			Everyplay.ReadyForRecording += delegate(bool enabled) {
				Debug.Log ("EVERYPLY ReadyForRecording: " + enabled);
			};
		}

	}   

    public void OnRecordingStoppedd() {
        if (OnRecordingChanged != null) {
            OnRecordingChanged(false);
        }
    }
    public void OnRecordingStarted() {
		m_hasReplay = true;
        if (OnRecordingChanged != null) {
            OnRecordingChanged(true);
        }
    }
    private void OnReadyForRecording(bool enabled)
    {
        // Cleared after running so the action fires at most once, even if the ready event comes
        // again.
        if(enabled && m_gotReady != null) {
            m_gotReady.Run();
            m_gotReady = null;
        }
    }
    public void CheckReadyForRecording(DisposableAction action) {

        if(Everyplay.IsReadyForRecording()) {
            action.Run();
        }
        else {
            m_gotReady = action;
        }
    }

    public bool IsRecording()
    {
        return Everyplay.IsRecording();
    }

	public void StartRecording()
    {
		// Cleared here and set again by the RecordingStarted event, so HasReplay refers to the
		// newest recording.
		m_hasReplay = false;
        if (!IsRecording()) {
            Everyplay.StartRecording();
        }
    }

	public void StopRecording()
    {
        if (IsRecording()) {
            Everyplay.StopRecording();
        }
    }

	public void SetMetaData (Dictionary<string, object> metadata){
		// Metadata is passed on only while recording; at other times it is dropped.
		if (IsRecording ()) {
			Everyplay.SetMetadata (metadata);
		}
	}

    public void Pause(bool recording) {
        // False pauses a running recording and true resumes a paused one; other combinations do
        // nothing.
        if (!recording && !Everyplay.IsPaused())
        {
            Everyplay.PauseRecording();
            if (OnRecordingChanged != null) {
                OnRecordingChanged(false);
            }
        }
        else if(recording && Everyplay.IsPaused()) {
            Everyplay.ResumeRecording();
            if (OnRecordingChanged != null) {
                OnRecordingChanged(true);
            }
        }
    }

	public bool HasReplay() {
		return m_hasReplay;
	}

	public void ShareReplay() {
		Everyplay.ShowSharingModal ();
	}

	public void ResetRecording() {
		m_hasReplay = false;
		StopRecording ();
	}

    public void OnDestroy() {
        if (Everyplay.IsSupported()) {
            Everyplay.ReadyForRecording -= OnReadyForRecording;
            Everyplay.RecordingStarted -= OnRecordingStarted;
            Everyplay.RecordingStopped -= OnRecordingStoppedd;
        }
    }

}
