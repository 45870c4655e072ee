using System.Collections.Generic;
using UnityEngine;

public class StarCounter : MonoBehaviour
{
    private const float K_STAR_SPACING = 110f;  // horizontal distance between the centres of two stars

    private List<GameObject> _stars = new List<GameObject>();
    private int _count;

    private Sprite _starSpriteOn;
    private Sprite _starSpriteOff;

    // Shows as many empty stars as the level can earn, in a row centred on the counter
    public void Initialize(int aStarPotential)
    {
        _starSpriteOn = Resources.Load<Sprite>("podiumstar_on");
        _starSpriteOff = Resources.Load<Sprite>("podiumstar_off");
        _count = 0;

        float vFirstStarX = -(aStarPotential - 1) * K_STAR_SPACING / 2f;
        for (int i = 0; i < aStarPotential; i++)
        {
            GameObject vStar = new GameObject("Star" + (i + 1).ToString());
            vStar.transform.SetParent(transform, false);
            vStar.transform.localPosition = new Vector2(vFirstStarX + i * K_STAR_SPACING, 0f);
            vStar.AddComponent<SpriteRenderer>().sprite = _starSpriteOff;
            _stars.Add(vStar);
        }
    }

    public int GetCount()
    {
        return _count;
    }

    // A shooting star reached the counter: the first empty stars are filled
    public void Add(int aStars)
    {
        _count += aStars;

        for (int i = 0; i < _stars.Count; i++)
        {
            _stars[i].GetComponent<SpriteRenderer>().sprite = (i < _count) ? _starSpriteOn : _starSpriteOff;
        }
    }

    // The star the next shooting star flies to (the last one when they are all filled, the counter itself when it has none)
    public GameObject GetFirstEmptyStar()
    {
        if (_stars.Count == 0)
        {
            return gameObject;
        }

        if (_count >= _stars.Count)
        {
            return _stars[_stars.Count - 1];
        }

        return _stars[_count];
    }
}
