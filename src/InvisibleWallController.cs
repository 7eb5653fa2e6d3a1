/*
 * Declares an empty component with no fields or behaviour, so it serves only to mark the objects
 * that carry it.
 */
using UnityEngine;

public class InvisibleWallController : MonoBehaviour
{

}
