using UnityEngine;

/// <summary>
/// Ease curves from from (ratio 0) to to (ratio 1). Elastic and Back overshoot on the way.
/// </summary>
public static class TweenHelper
{
	/// <summary>
	/// Each family in the order In, Out, InOut; EaseMethods follows this order.
	/// </summary>
	public enum EaseType
	{
		Linear,
		QuadraticIn, QuadraticOut, QuadraticInOut,
		CubicIn, CubicOut, CubicInOut,
		QuarticIn, QuarticOut, QuarticInOut,
		QuinticIn, QuinticOut, QuinticInOut,
		TrigonometricIn, TrigonometricOut, TrigonometricInOut,
		ExponentialIn, ExponentialOut, ExponentialInOut,
		CircularIn, CircularOut, CircularInOut,
		ElasticIn, ElasticOut, ElasticInOut,
		BackIn, BackOut, BackInOut,
		BounceIn, BounceOut, BounceInOut
	}

	public delegate float EaseMethod(float from, float to, float ratio);

	//////////////////////////////////////////////
	//	Curves
	//////////////////////////////////////////////

	private delegate double Curve(double t);

	// The In curve of each family, in EaseType order; Out and InOut are made from it.
	private static readonly Curve[] CURVES_IN = new Curve[] {
		t => t*t,
		t => t*t*t,
		t => t*t*t*t,
		t => t*t*t*t*t,
		t => 1 - System.Math.Cos(t*System.Math.PI/2),
		t => (t == 0) ? 0 : System.Math.Pow(2, 10*(t - 1)),
		t => 1 - System.Math.Sqrt(1 - t*t),
		t => (t == 0 || t == 1) ? t : -System.Math.Pow(2, 10*(t - 1))*System.Math.Sin((t - 1.075)*2*System.Math.PI/0.3),
		t => t*t*(2.70158*t - 1.70158),
		t => 1 - BounceOut(1 - t)
	};

	private static double BounceOut(double t)
	{
		if (t < 1/2.75) return 7.5625*t*t;
		if (t < 2/2.75)
		{
			t -= 1.5/2.75;
			return 7.5625*t*t + 0.75;
		}
		if (t < 2.5/2.75)
		{
			t -= 2.25/2.75;
			return 7.5625*t*t + 0.9375;
		}
		t -= 2.625/2.75;
		return 7.5625*t*t + 0.984375;
	}

	private static EaseMethod Method(Curve pCurve)
	{
		return (pFrom, pTo, pRatio) => pFrom + (pTo - pFrom)*(float)pCurve(pRatio);
	}

	private static EaseMethod[] Methods_Create()
	{
		System.Collections.Generic.List<EaseMethod> methods = new System.Collections.Generic.List<EaseMethod>();
		methods.Add(Method(t => t));
		foreach (Curve c in CURVES_IN)
		{
			methods.Add(Method(c));
			methods.Add(Method(t => 1 - c(1 - t)));
			methods.Add(Method(t => (t < 0.5) ? c(2*t)/2 : 1 - c(2 - 2*t)/2));
		}
		return methods.ToArray();
	}

	//////////////////////////////////////////////
	//	Public
	//////////////////////////////////////////////

	public static EaseMethod[] EaseMethods = Methods_Create();

	public static float Ease(float pFrom, float pTo, float pRatio, EaseType pType)
	{
		return EaseMethods[(int)pType](pFrom, pTo, pRatio);
	}

	/// <summary>
	/// The first active Tweener on or under pRoot whose name field (not the GameObject's name)
	/// is pName, or null.
	/// </summary>
	public static Tweener FindFromName(GameObject pRoot, string pName)
	{
		foreach (Tweener tweener in pRoot.GetComponentsInChildren<Tweener>())
		{
			if (tweener.name == pName)
			{
				return tweener;
			}
		}
		return null;
	}
}
