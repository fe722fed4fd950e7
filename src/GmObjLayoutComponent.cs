/*
 * Draw object that adds nothing beyond the base positioning behaviour.
 */
using UnityEngine;

public class GmObjLayoutComponent : GmObjDrawRoot {
	public GmObjLayoutComponent() {
	}

	public override void Start () {
		base.Start();
	}
}
