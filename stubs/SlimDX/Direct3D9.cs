// Stand-in for SlimDX.Direct3D9 (a renderer): device, sprite and state calls draw nothing and
// keep nothing. Textures hold their size, read from the real image bytes, and a pixel buffer that
// LockRectangle hands out.
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace SlimDX.Direct3D9 {
	public enum SwapEffect { Discard }
	public enum Format { A8R8G8B8, Index32 }
	public enum DeviceType { Hardware }
	[Flags] public enum CreateFlags { HardwareVertexProcessing = 0x40 }
	public enum TransformState { View = 2, Projection = 3, World = 256 }
	public enum RenderState { ZEnable, Lighting, CullMode, AlphaTestEnable, AlphaRef, AlphaFunc, AlphaBlendEnable, SourceBlend, DestinationBlend }
	public enum Cull { None = 1, Clockwise = 2, Counterclockwise = 3 }
	public enum Compare { Less = 2, GreaterEqual = 7 }
	public enum Blend { SourceAlpha = 5, InverseSourceAlpha = 6 }
	public enum TextureStage {
		ColorOperation, ColorArgument1, ColorArgument2, AlphaOperation, AlphaArgument1, AlphaArgument2,
		ColorArg1 = ColorArgument1, ColorArg2 = ColorArgument2, AlphaArg1 = AlphaArgument1, AlphaArg2 = AlphaArgument2
	}
	public enum TextureOperation { SelectArg1 = 2, SelectArg2 = 3, Modulate = 4 }
	public enum TextureArgument { Diffuse = 0, Texture = 2 }
	public enum SamplerState { MagFilter = 5, MinFilter = 6, MipFilter = 7 }
	public enum TextureFilter { None, Point, Linear }
	[Flags] public enum ClearFlags { Target = 1 }
	[Flags] public enum SpriteFlags { AlphaBlend = 16 }
	[Flags] public enum VertexFormat { Position = 2, Diffuse = 0x40, Texture1 = 0x100 }
	public enum PrimitiveType { TriangleList = 4 }
	[Flags] public enum Usage { None = 0 }
	public enum Pool { Managed = 1 }
	[Flags] public enum Filter { None = 1, Linear = 3 }
	[Flags] public enum LockFlags { None = 0 }

	public class Direct3D : IDisposable {
		public void Dispose() { }
	}

	public class PresentParameters {
		public SwapEffect SwapEffect;
		public int BackBufferWidth, BackBufferHeight;
		public Format BackBufferFormat;
		public bool Windowed;
	}

	public class Device : IDisposable {
		public Device(Direct3D direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle, CreateFlags createFlags, PresentParameters presentParameters) { }

		public VertexFormat VertexFormat { get; set; }

		public void SetTransform(TransformState state, Matrix value) { }
		public void SetRenderState<T>(RenderState state, T value) { }
		public void SetTextureStageState<T>(int stage, TextureStage type, T value) { }
		public void SetSamplerState<T>(int sampler, SamplerState type, T value) { }
		public void SetTexture(int sampler, Texture texture) { }
		public void Clear(ClearFlags clearFlags, Color4 color, float zdepth, int stencil) { }
		public void BeginScene() { }
		public void EndScene() { }
		public void Present() { }
		public void DrawIndexedUserPrimitives<S, T>(PrimitiveType primitiveType, int minimumVertexIndex, int vertexCount, int primitiveCount, S[] indexData, Format indexDataFormat, T[] vertexData, int vertexStride) { }
		public void Dispose() { }
	}

	public class Sprite : IDisposable {
		public Sprite(Device device) { }

		public Matrix Transform { get; set; }

		public void Begin(SpriteFlags flags) { }
		public void End() { }
		public void Draw(Texture texture, Rectangle sourceRectangle, Vector3 center, Vector3? position, Color4 color) { }
		public void Dispose() { }
	}

	public struct ImageInformation {
		public int Width, Height;
	}

	public struct SurfaceDescription {
		public int Width, Height;
	}

	public class Texture : IDisposable {
		private int width, height;
		private byte[] pixels;
		private GCHandle locked;

		/// <summary>
		/// In this stub a texture keeps only its size, and levelCount, format and pool are ignored.
		/// In SlimDX they shape a real Direct3D texture.
		/// </summary>
		public Texture(Device device, int width, int height, int levelCount, Usage usage, Format format, Pool pool) {
			this.width = width;
			this.height = height;
		}

		public static Texture FromMemory(Device device, byte[] memory) {
			ImageInformation info;
			return FromMemory(device, memory, 0, 0, 0, Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.Linear, Filter.Linear, 0, out info);
		}
		public static Texture FromMemory(Device device, byte[] memory, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey) {
			ImageInformation info;
			return FromMemory(device, memory, width, height, levelCount, usage, format, pool, filter, mipFilter, colorKey, out info);
		}
		/// <summary>
		/// In this stub the image is decoded only to read its size. In SlimDX the filters apply and
		/// colorKey pixels become transparent black, but here both are ignored.
		/// </summary>
		public static Texture FromMemory(Device device, byte[] memory, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey, out ImageInformation imageInformation) {
			using(MemoryStream stream = new MemoryStream(memory))
			using(Image image = Image.FromStream(stream)) {
				imageInformation.Width = image.Width;
				imageInformation.Height = image.Height;
			}
			return new Texture(device, width > 0 ? width : imageInformation.Width, height > 0 ? height : imageInformation.Height, levelCount, usage, format, pool);
		}

		public static Texture FromFile(Device device, string fileName) {
			return FromMemory(device, File.ReadAllBytes(fileName));
		}
		public static Texture FromFile(Device device, string fileName, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey) {
			return FromMemory(device, File.ReadAllBytes(fileName), width, height, levelCount, usage, format, pool, filter, mipFilter, colorKey);
		}
		public static Texture FromFile(Device device, string fileName, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey, out ImageInformation imageInformation) {
			return FromMemory(device, File.ReadAllBytes(fileName), width, height, levelCount, usage, format, pool, filter, mipFilter, colorKey, out imageInformation);
		}

		/// <summary>
		/// In this stub any level reports the top level's size, whereas Direct3D gives each mip
		/// level its own, smaller size.
		/// </summary>
		public SurfaceDescription GetLevelDescription(int level) {
			SurfaceDescription desc;
			desc.Width = width;
			desc.Height = height;
			return desc;
		}

		/// <summary>
		/// In this stub the buffer starts zeroed rather than holding the loaded image. Pitch is
		/// always width * 4, while Direct3D may pad rows wider.
		/// </summary>
		public DataRectangle LockRectangle(int level, LockFlags flags) {
			if(pixels == null) pixels = new byte[width * height * 4];
			locked = GCHandle.Alloc(pixels, GCHandleType.Pinned);
			DataRectangle rect = new DataRectangle();
			rect.Data = new DataStream();
			rect.Data.DataPointer = locked.AddrOfPinnedObject();
			rect.Pitch = width * 4;
			return rect;
		}

		public void UnlockRectangle(int level) {
			if(locked.IsAllocated) locked.Free();
		}

		public void Dispose() {
			UnlockRectangle(0);
			pixels = null;
		}
	}
}
