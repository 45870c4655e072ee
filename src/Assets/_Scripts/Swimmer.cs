using UnityEngine;

// A racer of the water track (tag tagSwimmer): it races as the base Racer does, with no motion of its own.
public class Swimmer : Racer {
}
