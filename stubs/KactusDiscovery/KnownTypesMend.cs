// Part of the ServiceWrapper replacement, used by the stand-in server too. Mono drops an operation's
// [ServiceKnownType] types for synchronous operations, so an object slot holding an object[] can't
// cross the wire; this hands each operation's own known types to its serializer.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    public class KnownTypesMend : DataContractSerializerOperationBehavior
    {
        readonly OperationDescription operation;

        KnownTypesMend(OperationDescription operation) : base(operation)
        {
            this.operation = operation;
        }

        /// <summary>Call it before the ChannelFactory or ServiceHost opens.</summary>
        public static void Apply(ServiceEndpoint endpoint)
        {
            foreach (var operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesMend(operation));
            }
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, operation.KnownTypes);
        }
    }
}
