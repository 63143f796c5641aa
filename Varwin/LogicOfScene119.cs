/*
 * Runs a timed round for a Varwin scene. Setup starts four coroutines that share five
 * LogicVariable fields with the event handlers bound in Events. Using object 88 sets igra_nachata,
 * and that flag turns on three things: a one-second countdown in vremya, a pick every five seconds
 * of a random model to halt, and a per-frame check that shows the loss text when objects 84, 90,
 * 92, 94 and 96 are all still. Models wander between random empty objects, because each finished
 * move starts another one. They also rock, because each finished rotation starts another rotation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Varwin;
using Varwin.Core.Behaviours;
using Varwin.Public;
using Varwin.Types;
using Varwin.UI;
using Varwin.WWW;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.PlayerLoop;
using Logic = Varwin.Core.Logic;
using Varwin.UI.Runtime;
using Varwin.Core.Behaviours.ConstructorLib;
using Varwin.PlatformAdapter;
using Varwin.Core.Behaviours.ValueDeclarationLib;
using VInt = System.Int32;
using VFloat = System.Single;
using VDouble = System.Double;
using VBool = System.Boolean;
using VString = System.String;
using VChar = System.Char;
using VColor = UnityEngine.Color;


namespace Varwin
{
    public class LogicOfScene119 : SceneLogic
    {

        /// <summary>
        /// Round flag, a bool: the countdown, the halting of models and the loss check all run only
        /// while it is true.
        /// </summary>
        private LogicVariable igra_nachata;
        /// <summary>
        /// Remaining seconds: set to 60, lowered by one each real second while the round runs, and
        /// the round ends when it reaches 0.
        /// </summary>
        private LogicVariable vremya;
        /// <summary>
        /// Holds the model most recently halted by RepeatTaskWrapper. OnObjectUsedHandler2 sets it
        /// to 0 so that the used model no longer matches it in the movement-finished check.
        /// </summary>
        private LogicVariable upal;
        /// <summary>
        /// Direction toggle for the rocking motion. It is a single field shared by every model, so
        /// directions alternate across all rotation events, not per model.
        /// </summary>
        private LogicVariable vrashchenie;
        /// <summary>
        /// Last random empty-object target, shared by all models; each new pick overwrites it.
        /// </summary>
        private LogicVariable tochka;



        //Blockly handlers
        private IEnumerator OnValueChanged__igra_nachata(object oldValue, object newValue)
        {
            yield return true;
        }
        private IEnumerator OnValueChanged__vremya(object oldValue, object newValue)
        {
            yield return true;
        }
        private IEnumerator OnValueChanged__upal(object oldValue, object newValue)
        {
            yield return true;
        }
        private IEnumerator OnValueChanged__vrashchenie(object oldValue, object newValue)
        {
            yield return true;
        }
        private IEnumerator OnValueChanged__tochka(object oldValue, object newValue)
        {
            yield return true;
        }

        //Tasks
        private IEnumerator InitTaskWrapper()
        {
            // Sets the starting state, then runs each step in turn, because every yield waits for
            // the started coroutine to finish before the next step begins.
            var logger = BlocklyLogger.EnterScope("H6^EQZ47Z,NhtC%U([j7");

            logger.Log("?XT1[f@20C/sDb*-r#m+");
            logger.Log("GdHxM/ps3a$eI5ZZJfhL");
            vremya.Value = 60;

            logger.Log("rttsunKI`F?l[#^(POXx");
            vrashchenie.Value = true;

            logger.Log(",J:$8z,1e1z*r(?|+bqN");
            igra_nachata.Value = false;

            logger.Log("u7p5.#/?d2Ew,2D0!1}f");
            // Objects 84, 90, 92, 94 and 96 are turned 30 degrees about X at speed 120, one after
            // another.
            yield return StartCoroutine(Collection.Get(84).GetBehaviour<RotateBehaviour>().RotateAroundAxisByAngleWithSpeed(RotateBehaviour.Axis.X, 30, 120));

            logger.Log("xl+GSA)|6i-0p*4dMk=K");
            yield return StartCoroutine(Collection.Get(90).GetBehaviour<RotateBehaviour>().RotateAroundAxisByAngleWithSpeed(RotateBehaviour.Axis.X, 30, 120));

            logger.Log("[TRk[hG:z?oy3q}}@810");
            yield return StartCoroutine(Collection.Get(92).GetBehaviour<RotateBehaviour>().RotateAroundAxisByAngleWithSpeed(RotateBehaviour.Axis.X, 30, 120));

            logger.Log(":`dsW4[DR`,|xrM6/8dk");
            yield return StartCoroutine(Collection.Get(94).GetBehaviour<RotateBehaviour>().RotateAroundAxisByAngleWithSpeed(RotateBehaviour.Axis.X, 30, 120));

            logger.Log("E9rb#5pr3;t!xPV9p`*J");
            yield return StartCoroutine(Collection.Get(96).GetBehaviour<RotateBehaviour>().RotateAroundAxisByAngleWithSpeed(RotateBehaviour.Axis.X, 30, 120));

            logger.Log("dVZ6EO#*VhTHsLS7!i,-");
            // Sends each model of this type to a random empty object at speed 1000, waiting for
            // each move to end before the next. Each arrival raises OnToWrapperMovementFinished,
            // and that handler then keeps the model moving.
            foreach (var item in Collection.Get("Varwin.Types.VarwinModel_cc40f198fdd24b7c94cac1455df48feb.VarwinModelWrapper"))
            {
                logger.Log("QEfoiPa.]qW^-x7af]Wh");
                yield return StartCoroutine(item.GetBehaviour<MotionBehaviour>().MoveToObjectAtSpeed(VList.GetRandomItem(Collection.Get("Varwin.Types.VEmptyObject_c4fb24282d184af6b794d36116457969.VEmptyObjectWrapper"), false), 1000));
            }
            // The scope is closed before the final yield, so that yield does no logged work.
            BlocklyLogger.ExitScope(logger);
            yield return null;
        }

        private IEnumerator RepeatTaskWrapper()
        {
            // Every 5 real seconds while the round runs, picks a random model, stores it in upal
            // and halts both its motion and its physics forces.
            var logger = BlocklyLogger.EnterScope("sZZchD.E#5}7#U0,z5~1");

            logger.Log("@ScABPs3kMRL.L|cr+N[");
            while (true)
            {
                // WaitForSecondsRealtime ignores Time.timeScale, so the interval holds even when
                // the game time is scaled.
                yield return new WaitForSecondsRealtime(DynamicCast.ConvertToFloat(5));

                logger.Log("I).DdriFy;sT5HbZT$mC");
                if (VCompare.NotEmpty(igra_nachata.Value))
                {
                    logger.Log("D+D9xQrV`Q9Ac]m~S.8Y");
                    upal.Value = VList.GetRandomItem(Collection.Get("Varwin.Types.VarwinModel_cc40f198fdd24b7c94cac1455df48feb.VarwinModelWrapper"), false);

                    logger.Log("f|(DJxDH^(!5I#o:X{=h");
                    // Because upal now matches this model, its next movement-finished event takes
                    // the branch that plays sound 87 and turns the model instead of moving it on.
                    upal.Value.GetBehaviour<MotionBehaviour>().StopAnyMovement();

                    logger.Log(":)iF$P!|?mn8UX,rg*5f");
                    upal.Value.GetBehaviour<PhysicsBehaviour>().StopAnyForce();
                }
            }
        }

        private IEnumerator TaskWrapper()
        {
            // Loss check, run once per frame.
            var logger = BlocklyLogger.EnterScope("cLFf]#SM{XtawaJKx1Vd");

            logger.Log("W9.6Rkm?z*063[)ezl6;");
            while (true)
            {
                logger.Log("gu=fUHDzba0pY@)%+O1.");
                if (VCompare.NotEmpty(igra_nachata.Value))
                {
                    logger.Log("aSA5mbH*@+5b5rBpg1[i");
                    // The nested NotEmpty calls reduce to "none of objects 84, 90, 92, 94 and 96
                    // is moving now". If any one of them is still moving, the text is not shown.
                    if (VCompare.NotEmpty(
                        VCompare.NotEmpty(VCompare.NotEmpty(!VCompare.NotEmpty(Collection.Get(84).GetBehaviour<MotionBehaviour>().IsMovingNow())) && VCompare.NotEmpty(!VCompare.NotEmpty(Collection.Get(90).GetBehaviour<MotionBehaviour>().IsMovingNow())))
                        && VCompare.NotEmpty(VCompare.NotEmpty(!VCompare.NotEmpty(Collection.Get(92).GetBehaviour<MotionBehaviour>().IsMovingNow()))
                        && VCompare.NotEmpty(VCompare.NotEmpty(!VCompare.NotEmpty(Collection.Get(94).GetBehaviour<MotionBehaviour>().IsMovingNow())) && VCompare.NotEmpty(!VCompare.NotEmpty(Collection.Get(96).GetBehaviour<MotionBehaviour>().IsMovingNow()))))))
                    {
                        logger.Log("[s{$Lo#Xr@L4?=Uf4Fhe");
                        // Shows the text for 1 second. The loop then resumes, so while all five
                        // stay still during a round, the text is shown again and again.
                        yield return StartCoroutine(Collection.Get(137).ShowTextForTimeWrapper("ты проиграл!", 1));
                    }
                }
                yield return null;
            }
        }

        private IEnumerator InfiniteTaskWrapper()
        {
            // The clock: wakes every real second.
            var logger = BlocklyLogger.EnterScope("Cf*BWt7;%ISGVt6#[c7X");

            logger.Log("sB|)H:uZ`(;{5FNhS]az");
            while (true)
            {
                yield return new WaitForSecondsRealtime(DynamicCast.ConvertToFloat(1));

                logger.Log("(E|NVhdn^Z3n$%B8I17.");
                if (VCompare.NotEmpty(igra_nachata.Value))
                {
                    logger.Log("pMEAIr[_WI)}N[rc?nBr");
                    // Adds -1 to the value, so 60 becomes 59; after 60 ticks of a running round it
                    // reaches 0.
                    vremya.Value = VMath.Sum(vremya.Value, -1);

                    logger.Log("uI}`WiL`{(_;2sD$i0eB");
                    // Writes the remaining seconds into the text of object 143.
                    Collection.Get(143).BlocklyText = vremya.Value;
                }
                logger.Log("go!)Yia4f68:R?`{GJH]");
                // This check runs whether or not the round flag is set. Once vremya is 0 the
                // branch runs again after each 100-unit display ends, until something sets vremya
                // to a new value.
                if (VCompare.NotEmpty(VCompare.Equals(vremya.Value, 0)))
                {
                    logger.Log("zq7r4!+ngp1EE)s4FJCt");
                    igra_nachata.Value = false;

                    logger.Log("5RDYwJR^e~aj2Crs$P.R");
                    // Sets the text colour of object 137 to green with full alpha before showing
                    // the end text, so it differs from the loss display.
                    Collection.Get(137).TextColorSetter = new VColor(0F, 0.99F, 0.08F, 1F);

                    logger.Log("tepH-ebF,TF!][F-r+#M");
                    yield return StartCoroutine(Collection.Get(137).ShowTextForTimeWrapper("миссия выполнена!", 100));
                }
            }
        }


        protected override IEnumerator PrepareScene()
        {
            // The counter starts at 0 and nothing raises it, so the wait loop is skipped and
            // preparation finishes on the first step.
            var runningCoroutinesCounter = 0;
            while (runningCoroutinesCounter > 0)
            {
                yield return null;            
            }
            yield return true;
        }

        protected override void OnPlatformModeChangedToVr()
        {
        
        }

        protected override void OnPlatformModeChangedToDesktop()
        {
        
        }

        protected override void Setup()
        {

            // The fields are set up by the constructor, which runs before Setup, so these
            // subscriptions never touch null variables.
            igra_nachata.ValueChanged += OnValueChanged__igra_nachata;
            vremya.ValueChanged += OnValueChanged__vremya;
            upal.ValueChanged += OnValueChanged__upal;
            vrashchenie.ValueChanged += OnValueChanged__vrashchenie;
            tochka.ValueChanged += OnValueChanged__tochka;

            // All four coroutines start in the same call and then run side by side. Init's writes
            // to vremya and the round flag therefore race with the first ticks of the other loops.
            StartCoroutine(InitTaskWrapper());
            StartCoroutine(RepeatTaskWrapper());
            StartCoroutine(TaskWrapper());
            StartCoroutine(InfiniteTaskWrapper());
        }

        //blockly events handlers
        private IEnumerator OnObjectUsedHandler1(object hand, Wrapper sender)
        {
            // Bound to object 88's OnObjectUsed event, and runs each time it is used. Because of
            // the ten-second wait, a second use before the sound stops starts an overlapping run,
            // which stops the sound early.
            var logger = BlocklyLogger.EnterScope("P27`rXLVRSsa!6Klc!aB");

            logger.Log("8s|/#H|/u_S4gy?c.2E9");
            // Setting the flag starts the countdown, the stopping of models and the loss check
            // together. Sound 86 plays for ten seconds and then stops. A round that has ended left the
            // clock at 0, so a new round starts it at 60 again.
            if (!VCompare.NotEmpty(igra_nachata.Value))
            {
                vremya.Value = 60;
            }
            igra_nachata.Value = true;

            logger.Log("A?6#pBs|UxU(1dj25`G)");
            Collection.Get(86).Play();

            logger.Log("B`}-|`N62RYA=Dp+Mq0L");
            yield return new WaitForSecondsRealtime(DynamicCast.ConvertToFloat(10));

            logger.Log("w$Jk(:a{UMps6Yu/*MCA");
            Collection.Get(86).Stop();
            BlocklyLogger.ExitScope(logger);
        }
        private IEnumerator OnObjectUsedHandler2(object hand, Wrapper sender)
        {
            // Runs when a model of the wrapped type is used: frees it from the halt mark and sends
            // it toward a new random target.
            var logger = BlocklyLogger.EnterScope(":C-ZW*JErY8|xbrvZo7X");

            logger.Log("4slMgt8+j}i!Gm8j*qa5");
            upal.Value = 0;

            logger.Log(")~`K1iwunxmi*O~.r?/W");
            tochka.Value = VList.GetRandomItem(Collection.Get("Varwin.Types.VEmptyObject_c4fb24282d184af6b794d36116457969.VEmptyObjectWrapper"), false);

            logger.Log("tWdSIyMT{)s(wH5:/$Tw");
            // Faces the target around the horizontal axis before moving, so the model heads toward
            // the point it walks to.
            sender.GetBehaviour<RotateBehaviour>().RotateToObjectAtAxis(tochka.Value, RotateBehaviour.RotationToObjectAroundAxis.Horizontal);

            logger.Log("m$R#WxO,UWa/.s2;_R!4");
            // Speed 3 here, against 1000 in InitTaskWrapper, so moves started by a use are slow.
            yield return StartCoroutine(sender.GetBehaviour<MotionBehaviour>().MoveToObjectAtSpeed(tochka.Value, 3));
            BlocklyLogger.ExitScope(logger);
        }
        private IEnumerator OnToWrapperMovementFinishedHandler1(Wrapper target, Wrapper sender)
        {


            // Runs when a model finishes a move to a target. A halted model plays sound 87 and
            // turns 90 degrees on Z and then on Y; any other model picks a new target and moves
            // again, which keeps the wandering loop going.
            var logger = BlocklyLogger.EnterScope(".$63.%r05I$(?/v,*wJM");

            logger.Log("kkY@+X${9([!#R}P3tXs");
            // Compares the model that finished against upal, so only the model most recently
            // picked for halting takes this branch.
            if (VCompare.NotEmpty(VCompare.Equals(sender, upal.Value)))
            {
                logger.Log("zI{Y@A.r!_Osl_f*d$Ws");
                Collection.Get(87).Play();

                logger.Log("CRKN`z!ZegR[VqU4,q!,");
                sender.GetBehaviour<RotateBehaviour>().RotateByDegreesOnAxis(90, RotateBehaviour.Axis.Z);

                logger.Log("ah0)i6wiR$A.qk{/I(?6");
                sender.GetBehaviour<RotateBehaviour>().RotateByDegreesOnAxis(90, RotateBehaviour.Axis.Y);
            }
            else
            {
                logger.Log("9e`{Tgo[9!kc=Dt,|_5b");
                tochka.Value = VList.GetRandomItem(Collection.Get("Varwin.Types.VEmptyObject_c4fb24282d184af6b794d36116457969.VEmptyObjectWrapper"), false);

                logger.Log("Zt5xZ+Jj{CRcnThvg]Sa");
                sender.GetBehaviour<RotateBehaviour>().RotateToObjectAtAxis(tochka.Value, RotateBehaviour.RotationToObjectAroundAxis.Horizontal);

                logger.Log(")HS$m:RxT,=Qpe=O]:2D");
                yield return StartCoroutine(sender.GetBehaviour<MotionBehaviour>().MoveToObjectAtSpeed(tochka.Value, 3));
            }
            BlocklyLogger.ExitScope(logger);
        }
        private IEnumerator OnCommonRotationFinishedHandler1(Wrapper sender)
        {
            // Each finished rotation starts a half-second spin about X at speed 120 and flips the
            // shared toggle. The next spin therefore uses -120, and this chain produces the
            // back-and-forth rocking.
            var logger = BlocklyLogger.EnterScope("oQvnBSR{(V5.]UN5~||O");

            logger.Log("9cV7^y{/*_+]%KR5E00!");
            if (VCompare.NotEmpty(vrashchenie.Value))
            {
                logger.Log("A$|FVz(lu,(?aGMio7M#");
                vrashchenie.Value = false;

                logger.Log("CA8d[r7gh9#0S4tE1cqN");
                yield return StartCoroutine(sender.GetBehaviour<RotateBehaviour>().RotateAroundAxisForDurationWithSpeed(RotateBehaviour.Axis.X, 0.5F, 120));
            }
            else
            {
                logger.Log("RB/+GAiIX.U4aY+dl$:i");
                vrashchenie.Value = true;

                logger.Log("h+F!z8AwJn!x*D.L7Zc%");
                yield return StartCoroutine(sender.GetBehaviour<RotateBehaviour>().RotateAroundAxisForDurationWithSpeed(RotateBehaviour.Axis.X, 0.5F, -120));
            }
            BlocklyLogger.ExitScope(logger);
        }
        public LogicOfScene119()
        {
            // Each variable is tied to this logic instance and must exist before Setup or Events
            // uses it.
            igra_nachata = new LogicVariable(this);
            vremya = new LogicVariable(this);
            upal = new LogicVariable(this);
            vrashchenie = new LogicVariable(this);
            tochka = new LogicVariable(this);
        }

        protected override void Events()
        {
            var logger = BlocklyLogger.EnterScope("KF$.1kbJkvbJcngKVntT");
            logger.Log("+_L)6r6@*rFdibvuw6,W");
            // Handlers are bound by their method names as strings, so renaming a handler method
            // without changing its string here leaves the event unbound.
            LogicUtils.AddEventHandler(this, Collection.Get(88).GetBehaviour<InteractionBehaviour>(), "OnObjectUsed", "OnObjectUsedHandler1");
            logger.Log("k6c6ej]v)A41HnbH0TLA");
            // These subscriptions cover every model of the wrapped type, so one handler method
            // serves all of them and receives the model as sender.
            LogicUtils.AddEventHandler(this, Collection.Get("Varwin.Types.VarwinModel_cc40f198fdd24b7c94cac1455df48feb.VarwinModelWrapper").GetBehaviour<MotionBehaviour>(), "OnToWrapperMovementFinished", "OnToWrapperMovementFinishedHandler1");
            logger.Log("E8uc?^(!]i`ig@b|emP*");
            LogicUtils.AddEventHandler(this, Collection.Get("Varwin.Types.VarwinModel_cc40f198fdd24b7c94cac1455df48feb.VarwinModelWrapper").GetBehaviour<RotateBehaviour>(), "OnCommonRotationFinished", "OnCommonRotationFinishedHandler1");
            logger.Log("~(}|}Ut_v5$d9pN(mJil");
            LogicUtils.AddEventHandler(this, Collection.Get("Varwin.Types.VarwinModel_cc40f198fdd24b7c94cac1455df48feb.VarwinModelWrapper").GetBehaviour<InteractionBehaviour>(), "OnObjectUsed", "OnObjectUsedHandler2");
            BlocklyLogger.ExitScope(logger);
        }
    }
}
