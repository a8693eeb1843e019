/*
 * Scales a set of particle systems by the canvas scale from UIManager times a given factor,
 * multiplying each system's transform scale and any constant start speeds.
 */
using UnityEngine;

namespace fenvovia
{
	public class ParticleScaler : MonoBehaviour
	{
		[SerializeField] private ParticleSystem[] _partiles;
		private float _scale;

		private void Awake()
		{
			// Caches the canvas scale and applies it once at factor 1.
			_scale = UIManager.Instance.GetCanvasChangeScale();
			SetScale(1f);
		}

		public void SetScale(float scale)
		{
			scale = _scale * scale;

			foreach (var particle in _partiles)
			{
				// Multiplies the current values, so calls compound: with canvas scale 1, two
				// SetScale(2) calls leave the transform and constant speeds at 4 times their
				// starting values.
				particle.transform.localScale *= scale;

				var main = particle.main;
				var mode = main.startSpeed.mode;
				ParticleSystem.MinMaxCurve startSpeed = new ParticleSystem.MinMaxCurve();
				switch (mode)
				{
					case ParticleSystemCurveMode.Constant:
						startSpeed = new ParticleSystem.MinMaxCurve(main.startSpeed.constant * scale);
						break;
					// Curve modes are rebuilt with their multiplier and curves unchanged, so only
					// constant speeds scale.
					case ParticleSystemCurveMode.Curve:
						startSpeed = new ParticleSystem.MinMaxCurve(main.startSpeed.curveMultiplier, main.startSpeed.curve);
						break;
					case ParticleSystemCurveMode.TwoConstants:
						startSpeed = new ParticleSystem.MinMaxCurve(main.startSpeed.constantMin * scale, main.startSpeed.constantMax * scale);
						break;
					case ParticleSystemCurveMode.TwoCurves:
						startSpeed = new ParticleSystem.MinMaxCurve(main.startSpeed.curveMultiplier, main.startSpeed.curveMin, main.startSpeed.curveMax);
						break;
				}
				main.startSpeed = startSpeed;
			}
		}
	}
}
