// Stand-in for the Blur image effect: a behaviour with nothing but enabled; it draws nothing.
using UnityEngine;

public class Blur : MonoBehaviour
{
}
