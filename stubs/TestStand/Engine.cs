// Stand-in for TestStand's Engine, SequenceContext and EvaluationTypes
// (NationalInstruments.TestStand.Interop.API): the members the plug-in calls, no more.
namespace NationalInstruments.TestStand.Interop.API
{
    public interface IEngine
    {
        PropertyObject NewPropertyObject(PropertyValueTypes valueType, bool asArray, string typeNameParam, int options);

        EvaluationTypes NewEvaluationTypes(int validEvaluationTypes);
    }

    /// <summary>
    /// A set of expression result types, as a bit mask.
    /// </summary>
    public class EvaluationTypes
    {
        public EvaluationTypes(int validEvaluationTypes)
        {
            ValidEvaluationTypes = validEvaluationTypes;
        }

        public int ValidEvaluationTypes { get; }
    }

    public class Engine : IEngine
    {
        private readonly object _modalLock = new object();
        private int _modalDepth;
        private int _lastCookie;

        public PropertyObject NewPropertyObject(PropertyValueTypes valueType, bool asArray, string typeNameParam, int options)
        {
            return new PropertyObject(valueType, asArray);
        }

        public EvaluationTypes NewEvaluationTypes(int validEvaluationTypes)
        {
            return new EvaluationTypes(validEvaluationTypes);
        }

        /// <summary>
        /// alreadyModal is true only while another modal dialog is open.
        /// </summary>
        public int NotifyStartOfModalDialogEx(SequenceContext sequenceContext, out bool alreadyModal)
        {
            lock (_modalLock)
            {
                alreadyModal = _modalDepth > 0;
                _modalDepth++;
                return ++_lastCookie;
            }
        }

        public void NotifyEndOfModalDialog(int cookie)
        {
            lock (_modalLock)
            {
                _modalDepth--;
            }
        }
    }

    /// <summary>
    /// The context of a running step: a property tree (Locals, Parameters, Step, ...) and its engine.
    /// </summary>
    public class SequenceContext : PropertyObject
    {
        public SequenceContext(Engine engine)
        {
            Engine = engine;
        }

        public Engine Engine { get; }

        public PropertyObject AsPropertyObject() => this;
    }
}
