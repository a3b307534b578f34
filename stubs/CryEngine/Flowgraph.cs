// Stand-in for the engine's managed library: flow nodes and their ports.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CryEngine.Initialization
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FlowNodeAttribute : Attribute
    {
        public string Category { get; set; }
        public bool TargetsEntity { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class PortAttribute : Attribute
    {
    }
}

namespace CryEngine.Flowgraph
{
    public abstract class FlowNode
    {
        readonly Dictionary<string, object> inputs = new Dictionary<string, object>();

        /// <summary>Creates the node's output ports, as the engine does with a new node.</summary>
        protected FlowNode()
        {
            foreach (var property in GetType().GetProperties())
                if (typeof(OutputPort).IsAssignableFrom(property.PropertyType))
                    property.SetValue(this, Activator.CreateInstance(property.PropertyType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { this, property.Name }, null));
        }

        public EntityBase TargetEntity { get; set; }

        /// <summary>What the output ports fired, in order: port name and value.</summary>
        public List<KeyValuePair<string, object>> Fired { get; } = new List<KeyValuePair<string, object>>();

        /// <summary>Activates an input port by name: keeps the value of a port that takes one, and calls it.</summary>
        public void ActivateInput(string port, object value = null)
        {
            var method = GetType().GetMethod(port);
            var takesValue = method.GetParameters().Length == 1;
            if (takesValue)
                inputs[port] = value;

            method.Invoke(this, takesValue ? new[] { value } : null);
        }

        protected T GetPortValue<T>(Action<T> port)
        {
            object value;
            return inputs.TryGetValue(port.Method.Name, out value) ? (T)value : default(T);
        }
    }

    public class OutputPort
    {
        readonly FlowNode node;
        readonly string name;

        internal OutputPort(FlowNode node, string name)
        {
            this.node = node;
            this.name = name;
        }

        public void Activate()
        {
            Fire(null);
        }

        protected void Fire(object value)
        {
            node.Fired.Add(new KeyValuePair<string, object>(name, value));
        }
    }

    public class OutputPort<T> : OutputPort
    {
        internal OutputPort(FlowNode node, string name) : base(node, name)
        {
        }

        public void Activate(T value)
        {
            Fire(value);
        }
    }
}
