/*
 * Adds nothing to IMountController and inherits all of its behaviour.
 */
using UnityEngine;

public class Mount00Controller : IMountController
{
}
