/*
 * Defines the gRPC service protocolconversion.v1.MessageConversion, whose two methods both carry
 * MessageEnvelope in each direction: a unary Send and a duplex SendStream. One marshaller and the
 * same two Method objects serve the server base class, the client and the binder, so route and
 * encoding are identical on both ends. A server derives from MessageConversionBase and overrides
 * what it serves, and BindService registers those overrides.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Google.Protobuf;
using Google.Protobuf.Reflection;

using Grpc.Core;

#pragma warning disable 0414, 1591, 8981, 0612
#region Designer generated code

namespace ProtocolConversion.Protocol.Rpc
{
    /// <summary>Server base, client and method definitions of service <c>protocolconversion.v1.MessageConversion</c>.</summary>
    public static class MessageConversion
    {
        private const string ServiceName = "protocolconversion.v1.MessageConversion";

        /// <summary>
        /// Serialization is ToByteArray and parsing is MessageEnvelope.Parser.ParseFrom, so
        /// requests and responses of both methods share a single protobuf encoding.
        /// </summary>
        private static readonly Marshaller<MessageEnvelope> Marshaller
            = Marshallers.Create(message => message.ToByteArray(), MessageEnvelope.Parser.ParseFrom);

        /// <summary>
        /// gRPC routes this as /protocolconversion.v1.MessageConversion/Send, so client and server
        /// meet only if the service and method names match exactly.
        /// </summary>
        private static readonly Method<MessageEnvelope, MessageEnvelope> SendMethod
            = new Method<MessageEnvelope, MessageEnvelope>(MethodType.Unary, ServiceName, "Send", Marshaller, Marshaller);

        /// <summary>
        /// Duplex streaming: both sides may send any number of envelopes on one call, each side
        /// independently of the other.
        /// </summary>
        private static readonly Method<MessageEnvelope, MessageEnvelope> SendStreamMethod
            = new Method<MessageEnvelope, MessageEnvelope>(MethodType.DuplexStreaming, ServiceName, "SendStream", Marshaller, Marshaller);

        /// <summary>Service descriptor</summary>
        public static ServiceDescriptor Descriptor {
            // Takes the first service in the file descriptor held by ConversionReflection.
            get { return ConversionReflection.Descriptor.Services[0]; }
        }

        /// <summary>Base class for server-side implementations of MessageConversion</summary>
        [BindServiceMethod(typeof(MessageConversion), nameof(BindService))]
        public abstract class MessageConversionBase
        {
            /// <summary>
            /// Without an override, a call ends with status Unimplemented and reaches no handler.
            /// </summary>
            public virtual Task<MessageEnvelope> Send(MessageEnvelope request, ServerCallContext context)
            {
                throw new RpcException(new Status(StatusCode.Unimplemented, ""));
            }

            public virtual Task SendStream(IAsyncStreamReader<MessageEnvelope> requestStream, IServerStreamWriter<MessageEnvelope> responseStream, ServerCallContext context)
            {
                throw new RpcException(new Status(StatusCode.Unimplemented, ""));
            }
        }

        /// <summary>Client for MessageConversion</summary>
        public class MessageConversionClient : ClientBase<MessageConversionClient>
        {
            public MessageConversionClient(ChannelBase channel) : base(channel)
            {
            }

            public MessageConversionClient(CallInvoker callInvoker) : base(callInvoker)
            {
            }

            protected MessageConversionClient(ClientBaseConfiguration configuration) : base(configuration)
            {
            }

            public virtual AsyncUnaryCall<MessageEnvelope> SendAsync(MessageEnvelope request, Metadata? headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
            {
                return CallInvoker.AsyncUnaryCall(SendMethod, null, new CallOptions(headers, deadline, cancellationToken), request);
            }

            /// <summary>
            /// Opens the call at once. The caller writes to RequestStream, calls CompleteAsync when
            /// done, and reads ResponseStream until it ends.
            /// </summary>
            public virtual AsyncDuplexStreamingCall<MessageEnvelope, MessageEnvelope> SendStream(Metadata? headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
            {
                return CallInvoker.AsyncDuplexStreamingCall(SendStreamMethod, null, new CallOptions(headers, deadline, cancellationToken));
            }

            /// <summary>
            /// Lets ClientBase create a new client of this same type from a changed configuration.
            /// </summary>
            protected override MessageConversionClient NewInstance(ClientBaseConfiguration configuration)
            {
                return new MessageConversionClient(configuration);
            }
        }

        /// <summary>Registers the service methods with a binder; the instance is null when ASP.NET Core discovers the methods.</summary>
        public static void BindService(ServiceBinderBase serviceBinder, MessageConversionBase? serviceImpl)
        {
            // A null handler registers only the method definition. Otherwise the delegate points
            // at the instance's virtual method, so whatever override the instance has is what
            // runs.
            serviceBinder.AddMethod(SendMethod, serviceImpl == null ? null : new UnaryServerMethod<MessageEnvelope, MessageEnvelope>(serviceImpl.Send));
            serviceBinder.AddMethod(SendStreamMethod, serviceImpl == null ? null : new DuplexStreamingServerMethod<MessageEnvelope, MessageEnvelope>(serviceImpl.SendStream));
        }
    }
}

#endregion Designer generated code
