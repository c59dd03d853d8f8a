/*
 * Each frame, shows or hides a set of objects by OnlineTester's online flag, and acts only when
 * the wanted state differs from the last one.
 */
using UnityEngine;

public class ConditionalActive : MonoBehaviour
{
    public ConditionalActiveType type;
    public GameObject[] objects;
    bool state;

    /// <summary>
    /// Objects start hidden with state false, so online-type objects appear on the first Update
    /// that sees online true.
    /// </summary>
    void Start()
    {
        SetVisibility(false);
    }

    void Update()
    {
        bool oldstate = state;
        switch (type)
        {
            case ConditionalActiveType.online:
                state = OnlineTester.online;
                break;
            case ConditionalActiveType.offline:
                state = !OnlineTester.online;
                break;
        }
        if (state != oldstate)
        {
            SetVisibility(state);
        }
    }

    /// <summary>
    /// Because Update recomputes state, an outside call that disagrees with the condition is undone
    /// on the next frame.
    /// </summary>
    public void SetVisibility(bool _visible)
    {
        for (int i = 0; i < objects.Length; ++i)
        {
            objects[i].SetActive(_visible);
        }
        state = _visible;
    }
}
