/*
 * Holds a recorded run: ball drag, bounciness and prefab name, plus ball hits keyed by frame
 * number. Unity cannot serialize a Dictionary, so the serialization callbacks copy it into two
 * parallel arrays before saving and rebuild it from those arrays after loading.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RunData : ISerializationCallbackReceiver
{
    [HideInInspector]
    private Dictionary<int, BallHit> ballHits;
    
    [SerializeField, HideInInspector]
    private int [] ballHitsInt;
    [SerializeField, HideInInspector]
    private BallHit[] ballHitHits;

    [SerializeField]
    private float drag;
    [SerializeField]
    private float bounciness;
    [SerializeField]
    private string ballPrefab;

    public float Drag
    {
        get
        {
            return drag;
        }
    }

    public float Bounciness
    {
        get
        {
            return bounciness;
        }
    }


    public Dictionary<int, BallHit> BallHits
    {
        get
        {
            return ballHits;
        }
    }

    public string BallName
    {
        get
        {
            return ballPrefab;
        }
    }

    public void Setup (BallHit ballhit, float drag, float bounciness, string ballPrefab)
    {
        // Setup replaces any earlier hits and starts the table with the given hit at frame 0.
        this.ballHits = new Dictionary<int, BallHit>();
        this.AddBallHit(0, ballhit);
        this.drag = drag;
        this.bounciness = bounciness;
        this.ballPrefab = ballPrefab;
    }

    public bool hasDataForFrame(int Frame)
    {
        return this.ballHits.ContainsKey(Frame);
    }

    public BallHit GetBallHit(int frame)
    {
        // Throws for a frame that has no hit, so call hasDataForFrame first.
        return this.ballHits[frame];
    }

    public void AddBallHit(int frame, BallHit ballhit)
    {
        // A second hit on the same frame is ignored, so the first one recorded wins.
        if(!this.ballHits.ContainsKey(frame))
        {
            UnityEngine.Debug.Log("BallHit!"+ frame +" velocity:"+ballhit.velocity);
            this.ballHits.Add(frame, ballhit);
        }
    }

    public void OnBeforeSerialize()  
    {  
        if (ballHits == null)
        {
            return;
        }

        this.ballHitsInt = new int[this.ballHits.Count];
        this.ballHitHits = new BallHit[this.ballHits.Count];

        // One index fills both arrays, which keeps each key and its value at the same position;
        // for example, {0: a, 12: b} becomes [0, 12] and [a, b].
        int idx = 0;
        foreach(int frame in this.ballHits.Keys)
        {
            this.ballHitsInt[idx] = frame;
            this.ballHitHits[idx] = this.ballHits[frame];
            idx++;
        }
    }  
    public void OnAfterDeserialize()  
    {  
        this.ballHits = new Dictionary<int, BallHit>();
        for (int i = 0; i < ballHitsInt.Length; i++)
        {
            this.ballHits.Add(ballHitsInt[i], ballHitHits[i]);
        }
    }  
}
