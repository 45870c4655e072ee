/*
 * Moves this object left at Speed units per second unless paused. When looping it recycles its
 * child sections like a conveyor, moving the leftmost section to the right end once it has passed
 * the camera unseen. Children without a Renderer are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Scrolling : MonoBehaviour
{
    // public variables
    public float Speed;
    public bool IsLooping;


    // private variables
    private List<Transform> _sections;
    private bool _paused;


    // Use this for initialization
    private void Awake()
    {
        _paused = false;

        _sections = new List<Transform>();

        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);

            if (t.GetComponent<Renderer>() != null)
            {
                _sections.Add(t);
            }
        }

        // After sorting, the first entry is the leftmost section and the last is the rightmost.
        _sections = _sections.OrderBy(t => t.position.x).ToList();
    }


    // Update is called once per frame
    private void Update()
    {
        if (_paused)
        {
            return;
        }

        Vector3 s = new Vector3(-Speed, 0.0f, 0.0f);

        s *= Time.deltaTime;

        transform.Translate(s);

        if (IsLooping)
        {
            Transform tFirst = _sections.FirstOrDefault();

            if (tFirst != null)
            {
                if (tFirst.position.x < Camera.main.transform.position.x &&
                    !tFirst.GetComponent<Renderer>().IsVisibleFrom(Camera.main))
                {
                    Transform tLast = _sections.LastOrDefault();

                    Vector3 p = tLast.transform.position;

                    Vector3 size = tLast.GetComponent<Renderer>().bounds.max
                                   - tLast.GetComponent<Renderer>().bounds.min;

                    // Places the recycled section one rendered width after the last: last at x 20
                    // with width 10 puts it at 30.
                    tFirst.position = new Vector3(p.x + size.x, tFirst.position.y, tFirst.position.z);


                    // Moving it to the end keeps the list order in step with the positions.
                    _sections.Remove(tFirst);

                    _sections.Add(tFirst);
                }
            }
        }
    }


    private void OnSetScrollingSpeed(float aSpeed)
    {
        Speed = aSpeed;
    }

    public void SetSpeed(float aSpeed)
    {
        Speed = aSpeed;
    }

    public void Pause(bool aPause)
    {
        _paused = aPause;
    }
}
