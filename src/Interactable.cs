/*
 * Base for objects that appear when revealed. Flash fades the renderer's material from clear to
 * white, holds it, then fades it back out; if asked, it first spawns a pulse agent that travels to
 * otherEnd using the pulseAgent prefab's trail material. Subclasses must call base.Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public Material material;
    protected Material trailMat;
    public float fadeInDuration = 2f;
    public float fadeOutDuration = 5f;
    public float stayVisibleDuration = 0;
    public bool wasRevealed = false;
    protected bool isAvailable = false;
    public GameObject pulseAgent;
    public Transform otherEnd;

    public virtual void Start()
    {
        material = GetComponent<MeshRenderer>().material;
        trailMat = pulseAgent.GetComponentInChildren<TrailRenderer>().sharedMaterial;
    }

    protected IEnumerator Flash(float fadeInTime, float fadeOutTime, float stayVisibleTime, bool sendTrail)
    {
        if (otherEnd != null && sendTrail)
        {
            PathAgentController agent = Instantiate(pulseAgent, transform.position, Quaternion.identity).GetComponent<PathAgentController>();
            agent.Pulse(otherEnd.position, trailMat);
        }
        // wasRevealed is cleared before the first yield, so a subclass that polls it in Update
        // starts only one Flash per reveal.
        wasRevealed = false;

        //Fade-in
        float t = 0;
        
        while (t < 1)
        {
            material.color = Color.Lerp(Color.clear, Color.white, t);
            // Dividing by the duration makes t reach 1 after fadeInTime seconds; with 2 seconds at
            // 60 fps it rises about 0.008 a frame.
            t += Time.deltaTime / fadeInTime;
            yield return null;
        }

        //Stay visible
        t = 0;
        while (t < stayVisibleTime)
        {
            t += Time.deltaTime;
            yield return null;
        }

        //Fade-out
        t = 0;
        while (t < 1)
        {
            material.color = Color.Lerp(Color.white, Color.clear, t);
            t += Time.deltaTime / fadeOutTime;
            yield return null;
        }

    }
}
