/*
 * Declares an AIController subclass whose only member is an empty constructor.
 */
using UnityEngine;

public class AIController_Fence : AIController {

	public AIController_Fence()
	{
	}

}
