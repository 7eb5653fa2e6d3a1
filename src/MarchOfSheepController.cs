/*
 * Bullet with no behavior beyond what BulletController provides.
 */
using UnityEngine;

public class MarchOfSheepController : BulletController
{
}
