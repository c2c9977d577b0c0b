// Stand-in for DirectShowLib (the .NET wrapper of Windows DirectShow): the filter graph, the capture graph
// builder, and the filter/pin base that carries samples from output pins to the connected input pins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    internal static class HResult
    {
        internal const int S_OK = 0;
        internal const int E_NOTIMPL = unchecked((int)0x80004001);
        internal const int E_NOINTERFACE = unchecked((int)0x80004002);
        internal const int E_POINTER = unchecked((int)0x80004003);
        internal const int E_FAIL = unchecked((int)0x80004005);
        internal const int VFW_E_NOT_CONNECTED = unchecked((int)0x80040209);
    }

    internal class Pin : IPin
    {
        internal readonly FilterBase Owner;
        internal readonly string Name;
        internal readonly PinDirection Direction;
        internal readonly Guid Category;
        internal Pin Connected;
        internal AMMediaType Type;

        internal Pin(FilterBase owner, string name, PinDirection direction, Guid category)
        {
            Owner = owner; Name = name; Direction = direction; Category = category;
        }
    }

    /// <summary>Base of the stand-in filters: pins, and by default passes each input sample on to its outputs.</summary>
    public abstract class FilterBase : IBaseFilter
    {
        internal readonly List<Pin> Pins = new List<Pin>();

        internal FilterBase(params string[] pinNames)
        {
            for (int i = 0; i < pinNames.Length; i++)
            {
                Pins.Add(new Pin(this, pinNames[i], i == 0 ? PinDirection.Input : PinDirection.Output, Guid.Empty));
            }
        }

        internal virtual bool Accepts(AMMediaType mt) => true;

        internal virtual AMMediaType OutputType(Pin output) => Pins.First(p => p.Direction == PinDirection.Input).Type;

        internal virtual void Receive(Pin input, byte[] buffer, int length, long time) => Deliver(buffer, length, time);

        internal void Deliver(byte[] buffer, int length, long time)
        {
            foreach (var pin in Pins.Where(p => p.Direction == PinDirection.Output && p.Connected != null))
            {
                pin.Connected.Owner.Receive(pin.Connected, buffer, length, time);
            }
        }

        internal virtual void Run() { }

        internal virtual void Pause() { }

        internal virtual void Stop() { }
    }

    public class FilterGraph : IFilterGraph2, IMediaControl
    {
        private readonly List<FilterBase> filters = new List<FilterBase>();

        public int AddSourceFilterForMoniker(IMoniker pMoniker, IBindCtx pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter)
        {
            var iid = typeof(IBaseFilter).GUID;
            pMoniker.BindToObject(pCtx, null, ref iid, out object source);
            ppFilter = (IBaseFilter)source;
            return AddFilter(ppFilter, lpcwstrFilterName);
        }

        public int AddFilter(IBaseFilter pFilter, string pName)
        {
            if (!(pFilter is FilterBase filter))
            {
                return HResult.E_POINTER;
            }
            filters.Add(filter);
            return HResult.S_OK;
        }

        public int RemoveFilter(IBaseFilter pFilter) => filters.Remove(pFilter as FilterBase) ? HResult.S_OK : HResult.E_FAIL;

        public int Connect(IPin ppinOut, IPin ppinIn) => ConnectDirect(ppinOut, ppinIn, null);

        public int ConnectDirect(IPin ppinOut, IPin ppinIn, AMMediaType pmt)
        {
            if (!(ppinOut is Pin output) || !(ppinIn is Pin input))
            {
                return HResult.E_POINTER;
            }
            var type = pmt ?? output.Owner.OutputType(output);
            if (output.Connected != null || input.Connected != null || type == null || !input.Owner.Accepts(type))
            {
                return HResult.E_FAIL;
            }
            output.Connected = input;
            input.Connected = output;
            output.Type = input.Type = type;
            return HResult.S_OK;
        }

        public int Disconnect(IPin ppin)
        {
            var pin = (Pin)ppin;
            pin.Connected = null;
            pin.Type = null;
            return HResult.S_OK;
        }

        public int Run()
        {
            // sinks first, so they are ready when the source delivers
            for (int i = filters.Count - 1; i >= 0; i--)
            {
                filters[i].Run();
            }
            return HResult.S_OK;
        }

        public int Pause()
        {
            filters.ForEach(f => f.Pause());
            return HResult.S_OK;
        }

        public int Stop()
        {
            // the source (added first) stops first, so the writers get everything before they finish
            filters.ForEach(f => f.Stop());
            return HResult.S_OK;
        }
    }

    public class CaptureGraphBuilder2 : ICaptureGraphBuilder2
    {
        private FilterGraph graph;

        public int SetFiltergraph(IGraphBuilder pfg)
        {
            graph = (FilterGraph)pfg;
            return HResult.S_OK;
        }

        public int SetOutputFileName(DsGuid pType, string lpstrFile, out IBaseFilter ppbf, out IFileSinkFilter ppSink)
        {
            ppbf = null;
            ppSink = null;
            if (pType.Value != MediaSubType.Avi)
            {
                return HResult.E_NOTIMPL;
            }
            var mux = new AviMux();
            var writer = new FileWriter();
            writer.SetFileName(lpstrFile, null);
            graph.AddFilter(mux, "AVI Mux");
            graph.AddFilter(writer, "File Writer");
            ppbf = mux;
            ppSink = writer;
            return graph.Connect(mux.Pins[1], writer.Pins[0]);
        }

        public int FindInterface(DsGuid pCategory, DsGuid pType, IBaseFilter pbf, DsGuid riid, out object ppint)
        {
            var filter = (FilterBase)pbf;
            ppint = filter.Pins.Where(p => pCategory == null || p.Category == pCategory.Value).Cast<object>().Append(filter)
                .FirstOrDefault(o => o.GetType().GetInterfaces().Any(i => i.GUID == riid.Value));
            return ppint != null ? HResult.S_OK : HResult.E_NOINTERFACE;
        }

        public int RenderStream(DsGuid pCategory, DsGuid pType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer)
        {
            var source = (FilterBase)pSource;
            var output = source.Pins.FirstOrDefault(p => p.Direction == PinDirection.Output && p.Connected == null
                && p.Category == pCategory.Value && source.OutputType(p)?.majorType == pType.Value);
            if (output == null)
            {
                return HResult.E_FAIL;
            }
            if (pfRenderer == null)
            {
                pfRenderer = new VideoRendererDefault();
                graph.AddFilter(pfRenderer, "Video Renderer");
            }
            foreach (var next in new[] { pfCompressor, pfRenderer }.OfType<FilterBase>())
            {
                int hr = graph.Connect(output, next.Pins.FirstOrDefault(p => p.Direction == PinDirection.Input && p.Connected == null));
                if (hr < 0)
                {
                    return hr;
                }
                output = next.Pins.FirstOrDefault(p => p.Direction == PinDirection.Output);
            }
            return HResult.S_OK;
        }
    }
}
