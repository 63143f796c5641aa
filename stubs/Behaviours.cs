// Stand-in for the platform's object behaviours (Varwin.Core.Behaviours): components of an object that act on its
// transform frame by frame and raise their events, with the object's wrapper as sender, to the bound handlers.
using System;
using System.Collections;
using System.Numerics;
using UnityEngine;
using Varwin.Public;

namespace Varwin.Core.Behaviours
{
    public abstract class VarwinBehaviour : MonoBehaviour
    {
        protected Wrapper Wrapper => GetComponent<VarwinObjectDescriptor>().Wrapper;

        protected void Raise(Delegate handlers, params object[] args) => LogicUtils.RunHandlers(this, handlers, args);
    }

    public class RotateBehaviour : VarwinBehaviour
    {
        public enum Axis { X, Y, Z }

        public enum RotationToObjectAroundAxis { Horizontal }

        public event Func<Wrapper, IEnumerator> OnCommonRotationFinished;

        public IEnumerator RotateAroundAxisByAngleWithSpeed(Axis axis, float angle, float speed) =>
            RotateAroundAxisForDurationWithSpeed(axis, Math.Abs(angle / speed), Math.Sign(angle) * Math.Abs(speed));

        public IEnumerator RotateAroundAxisForDurationWithSpeed(Axis axis, float duration, float speed)
        {
            for (var left = duration; left > 0; left -= gameObject.loop.deltaTime)
            {
                yield return null;
                RotateByDegreesOnAxis(speed * Math.Min(gameObject.loop.deltaTime, left), axis);
            }
            Raise(OnCommonRotationFinished, Wrapper);
        }

        // Turns at once so that the object faces the target in the horizontal plane.
        public void RotateToObjectAtAxis(Wrapper target, RotationToObjectAroundAxis axis)
        {
            var to = target.GameObject.transform.position - transform.position;
            transform.eulerAngles.Y = MathF.Atan2(to.X, to.Z) * 180 / MathF.PI;
        }

        public void RotateByDegreesOnAxis(float degrees, Axis axis) =>
            transform.eulerAngles += degrees * (axis == Axis.X ? Vector3.UnitX : axis == Axis.Y ? Vector3.UnitY : Vector3.UnitZ);
    }

    public class MotionBehaviour : VarwinBehaviour
    {
        int moves;
        bool moving;

        public event Func<Wrapper, Wrapper, IEnumerator> OnToWrapperMovementFinished;

        public bool IsMovingNow() => moving;

        // Ends the running move where it is; that move still raises its finished event.
        public void StopAnyMovement() => moving = false;

        // A new move takes over from a running one, which then ends without its event.
        public IEnumerator MoveToObjectAtSpeed(Wrapper target, float speed)
        {
            var move = ++moves;
            moving = true;
            while (moving && transform.position != target.GameObject.transform.position)
            {
                yield return null;
                if (move != moves)
                    yield break;
                var to = target.GameObject.transform.position - transform.position;
                var step = speed * gameObject.loop.deltaTime;
                if (moving)
                    transform.position += step < to.Length() ? to * (step / to.Length()) : to;
            }
            moving = false;
            Raise(OnToWrapperMovementFinished, target, Wrapper);
        }
    }

    public class PhysicsBehaviour : VarwinBehaviour
    {
        // No physics runs here, so no force acts on an object and there is none to stop.
        public void StopAnyForce()
        {
        }
    }

    public class InteractionBehaviour : VarwinBehaviour
    {
        public event Func<object, Wrapper, IEnumerator> OnObjectUsed;

        // The player calls this when the user uses the object; no hand is known here.
        public void Use() => Raise(OnObjectUsed, null, Wrapper);
    }
}
