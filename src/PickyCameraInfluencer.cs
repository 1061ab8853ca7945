/*
 * Keeps a static registry of enabled instances and tells, for a position, which side of the
 * nearest one along x it lies. Only influencers within their own border count; x=3 against one at
 * x=5 with border 2.5 gives Left.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickyCameraInfluencer : MonoBehaviour {
    public enum Influence { None, Left, Right };

    static List<PickyCameraInfluencer> _influencers = new List<PickyCameraInfluencer>();

    public float border = 2.5f;

    public static Influence FindInfluence(Vector3 pos) {
        Influence closest = Influence.None;

        float smallest = float.MaxValue;

        for(int i = 0; i < _influencers.Count; i++) {
            float diff = pos.x - _influencers[i].transform.position.x;

            float dist = Mathf.Abs(diff);

            // Strict less-than keeps the earlier influencer on equal distances.
            if (dist < smallest && dist <= _influencers[i].border) {
                smallest = dist;
                closest = diff < 0 ? Influence.Left : Influence.Right;
            }
        }

        return closest;
    }

    private void OnEnable() {
        _influencers.Add(this);
    }

    private void OnDisable() {
        _influencers.Remove(this);
    }
}
