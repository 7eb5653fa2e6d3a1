/*
 * Lists the Quadevia skill slots as serializable prefab settings. Each slot instantiates its
 * IQuadeviaSkillController under a parent at its local offset, and the aura variant also creates a
 * hidden aura at the parent's origin.
 */
using UnityEngine;

[System.Serializable]
public class QuadeviaSkillLauncher
{
	public QuadeviaSkillDetailWithAura blazingClaw;
	public QuadeviaSkillDetailWithAura windSlashs;
	public QuadeviaSkillDetailWithAura frostBlast;
	public QuadeviaSkillDetailWithAura triBlast;
	public QuadeviaSkillDetailWithAura lovelyKiss;
	public QuadeviaSkillDetailWithAura psychoStorm;
	public QuadeviaSkillDetailWithAura superCrunch;
	public QuadeviaSkillDetailWithAura fireWhale;
	public QuadeviaSkillDetailWithAura alchemyBang;
	public QuadeviaSkillDetailWithAura marchOfTheSheeps;
	public QuadeviaSkillDetail wanderingSoul;
	public QuadeviaSkillDetail bodyDivision;
	public QuadeviaSkillDetail elementSwitch;
	public QuadeviaSkillDetail fireball;
	public QuadeviaSkillDetail homingLeaves;
	public QuadeviaSkillDetail diagonalIce;
	public QuadeviaSkillDetail goldenFleece;
}

[System.Serializable]
public class QuadeviaSkillDetailWithAura : QuadeviaSkillDetail
{
	public GameObject auraPrefab;
	[System.NonSerialized]
	public GameObject aura;

	/// <summary>
	/// Runs the base creation first, then adds the aura switched off, so it stays hidden until
	/// other code activates it.
	/// </summary>
	override public void Create (Transform _parent) {
		base.Create (_parent);

		aura = Object.Instantiate (auraPrefab);
		aura.transform.SetParent (_parent);
		aura.transform.localPosition = Vector3.zero;
		aura.gameObject.SetActive (false);
	}
}

[System.Serializable]
public class QuadeviaSkillDetail
{
	[System.NonSerialized]
	public IQuadeviaSkillController controller;
	public GameObject prefab;
	public Vector3 localPos;

	public bool isActive { get; set;}
	public int level { get; set;}

	/// <summary>
	/// Unlike AdditionalGunDetail.Create, this has no active-slot guard, so every call instantiates
	/// another copy and resets level to 1.
	/// </summary>
	public virtual void Create (Transform _parent) {
		controller = Object.Instantiate (prefab).GetComponent <IQuadeviaSkillController> ();
		controller.transform.SetParent (_parent);
		controller.transform.localPosition = localPos;

		level = 1;
		isActive = true;
	}
}
