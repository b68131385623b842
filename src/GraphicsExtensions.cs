using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XEL;
using XEL.GUI;

namespace XEL {
    public static class GraphicsExtensions {
        /// <summary>
        /// Creates a render target and sets it on the device specified. Don't forget to call <see cref="EndRenderTarget(GraphicsDevice, RenderTarget2D)"/> when you are done! That call will reset the render target.
        /// </summary>
        /// <param name="device">The GraphicsDevice you want to set the render target on.</param>
        /// <param name="width">The width of the RenderTarget to create</param>
        /// <param name="height">The height of the RenderTarget to create</param>
        /// <param name="clearColor">The color the screen will be cleared before you draw.</param>
        /// <param name="mipmap">True if you want to use mipmapping for the render target. False if you don't.</param>
        /// <param name="preferredFormat">The format of each pixel in the RenderTarget</param>
        /// <param name="preferredDepth">The depth of each pixel in the RenderTarget.</param>
        /// <param name="preferredMultiSample">The multisample level you want for the RenderTarget where 0 is no multisampling and 16 is 16x multisampling.</param>
        /// <returns>The RenderTarget.</returns>
        public static RenderTarget2D BeginRenderTarget(this GraphicsDevice device, 
            int width, int height, Color clearColor, bool mipmap, SurfaceFormat preferredFormat, DepthFormat preferredDepth, int preferredMultiSample, bool preserve) {

            // preserve chooses PreserveContents, which keeps what was drawn after the target is
            // unset. Otherwise the usage is PlatformContents.
            RenderTarget2D rt = new RenderTarget2D(device, width, height, mipmap, preferredFormat, preferredDepth, preferredMultiSample, preserve ? RenderTargetUsage.PreserveContents : RenderTargetUsage.PlatformContents);

            // The target is set and cleared before it is returned, so callers draw straight into
            // it. EndRenderTarget must follow to return drawing to the screen.
            BeginExistingRenderTarget(device, rt, clearColor);

            return rt;
        }

        /// <summary>
        /// Creates a render target and sets it on the device specified. Don't forget to call <see cref="EndRenderTarget(GraphicsDevice, RenderTarget2D)"/> when you are done! That call will reset the render target.
        /// </summary>
        /// <param name="device">The GraphicsDevice you want to set the render target on.</param>
        /// <param name="width">The width of the RenderTarget to create</param>
        /// <param name="height">The height of the RenderTarget to create</param>
        /// <param name="clearColor">The color the screen will be cleared before you draw.</param>
        /// <returns>The RenderTarget.</returns>
        public static RenderTarget2D BeginRenderTarget(this GraphicsDevice device, int width, int height, Color clearColor) {
            // Shared defaults: no mipmap, the preferred surface format, 24-bit depth, the device's
            // multisampling and no preservation.
            return BeginRenderTarget(device, width, height, clearColor, false, GraphicsManager.PreferredSurfaceFormat, DepthFormat.Depth24, device.PresentationParameters.MultiSampleCount, false);
        }

        /// <summary>
        /// Creates a render target and sets it on the device specified. Don't forget to call <see cref="EndRenderTarget(GraphicsDevice, RenderTarget2D)"/> when you are done! That call will reset the render target.
        /// </summary>
        /// <param name="device">The GraphicsDevice you want to set the render target on.</param>
        /// <param name="width">The width of the RenderTarget to create</param>
        /// <param name="height">The height of the RenderTarget to create</param>
        /// <returns>The RenderTarget.</returns>
        public static RenderTarget2D BeginRenderTarget(this GraphicsDevice device, int width, int height) {
            return BeginRenderTarget(device, width, height, Color.Transparent);
        }

        /// <summary>
        /// Creates a render target and sets it on the device specified, using the device's back buffer width and height. Don't forget to call <see cref="EndRenderTarget(GraphicsDevice, RenderTarget2D)"/> when you are done! That call will reset the render target.
        /// </summary>
        /// <param name="device">The GraphicsDevice you want to set the render target on.</param>
        /// <param name="clearColor">The color the screen will be cleared before you draw.</param>
        /// <returns>The RenderTarget.</returns>
        public static RenderTarget2D BeginRenderTarget(this GraphicsDevice device, Color clearColor) {
            // Sizes the target to the back buffer, so it matches the current screen resolution.
            return BeginRenderTarget(device, device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight, clearColor);
        }

        /// <summary>
        /// Creates a render target and sets it on the device specified, using the device's back buffer width and height. Don't forget to call <see cref="EndRenderTarget(GraphicsDevice, RenderTarget2D)"/> when you are done! That call will reset the render target.
        /// </summary>
        /// <param name="device">The GraphicsDevice you want to set the render target on.</param>
        /// <returns>The RenderTarget.</returns>
        public static RenderTarget2D BeginRenderTarget(this GraphicsDevice device) {
            return BeginRenderTarget(device, device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight, Color.Transparent);
        }

        /// <summary>
        /// Sets an existing render target and clears the screen to a target color
        /// </summary>
        /// <param name="device">The GraphicsDevice you want to set the render target on.</param>
        /// <param name="rt">The <see cref="RenderTarget2D"/> targeted to clear</param>
        /// <param name="clearColor">The color to clear the screen to</param>
        public static void BeginExistingRenderTarget(this GraphicsDevice device, RenderTarget2D target, Color clearColor) {
            // The target is set first so that the Clear below affects the target instead of the
            // screen.
            device.SetRenderTarget(target);
            device.Clear(clearColor);
        }
        
        /// <summary>
        /// Ends a render target that was started with the device. Sets the rendering target back to the screen.
        /// </summary>
        /// <param name="device">The GraphicsDevice you want to end the render target on.</param>
        /// <param name="rt">The RenderTarget to stop rendering to. Set to the screen.</param>
        /// <returns>The RenderTarget2D</returns>
        public static RenderTarget2D EndRenderTarget(this GraphicsDevice device, RenderTarget2D rt) {
            // Setting null makes the back buffer the render target again.
            device.SetRenderTarget(null);
            return rt;
        }

        /// <summary>
        /// Ends a render target that was started with the device. Sets the rendering target back to the screen.
        /// </summary>
        /// <param name="device">The GraphicsDevice you want to end the render target on.</param>
        /// <param name="rt">The RenderTarget to stop rendering to. Set to the screen.</param>
        /// <param name="copyToNewTexture">If true, all data from the rendertarget will be copied to a new texture. Recommended to save memory.</param>
        /// <param name="dispose">If true, the rendertarget will be disposed of</param>
        /// <returns>The RenderTarget or a Texture</returns>
        public static Texture2D EndRenderTarget(this GraphicsDevice device, RenderTarget2D rt, bool copyToNewTexture, bool dispose) {
            // The plain overload only unsets the target, so at this point tex is the render target
            // itself.
            Texture2D tex = device.EndRenderTarget(rt);
            if (copyToNewTexture) {
                // One Color per pixel. For example, a 256 by 128 target needs 32768 entries.
                Color[] rtColors = new Color[rt.Width * rt.Height];
                rt.GetData<Color>(rtColors);
                // The copy is an ordinary Texture2D. It does not depend on the render target, so
                // it remains valid after the render target is disposed.
                tex = new Texture2D(device, rt.Width, rt.Height);
                tex.SetData<Color>(rtColors);
                // Disposing happens only when a copy was made. Without a copy, the returned
                // texture is the render target, and disposing it would hand back a dead object.
                if (dispose) rt.Dispose();
            }
            return tex;
        }
        /// <summary>
        /// Copies the texture passed
        /// </summary>
        /// <param name="texture">The <see cref="Texture2D"/> to copy</param>
        /// <returns></returns>
        public static Texture2D Copy(this Texture2D texture) {
            // A null texture gives a null copy instead of an exception.
            if (texture == null) return null;
            // A new texture on the same device and with the same size. The pixels are copied
            // through a Color array, so the copy is separate from the source.
            Texture2D rt = new Texture2D(texture.GraphicsDevice, texture.Width, texture.Height);
            Color[] rtColors = new Color[texture.Width * texture.Height];
            texture.GetData(rtColors);
            rt.SetData(rtColors);
            
            return rt;
        }

        /// <summary>
        /// Cashes a <see cref="RenderTarget2D"/> with a procedure of type <see cref="Action"/> , copying the existing one if not niull or not disposed
        /// </summary>
        /// <param name="device">The Graphics device</param>
        /// <param name="target">The target to copy off of</param>
        /// <param name="width">The width of the new render target</param>
        /// <param name="height">The height of the render target</param>
        /// <param name="clearColor">The color of the initial <see cref="RenderTarget2D"/></param>
        /// <param name="drawProcedure">The procedure to draw</param>
        /// <returns></returns>
        public static RenderTarget2D DrawToTexture(this GraphicsDevice device, RenderTarget2D target, int width, int height, Color clearColor, Action drawProcedure, bool preserve = true) {
            // An existing target is reused only if it still matches the requested size and its
            // contents were not lost, for example after a device reset. Otherwise it is disposed
            // and recreated below.
            if (target != null && !target.IsDisposed) {
                if (target.Width != width || target.Height != height || target.IsContentLost) {
                    target.Dispose();
                }
            }
            // This branch runs both for a null target and for one that was just disposed above, so
            // the caller always receives a live target.
            if (target == null || target.IsDisposed) {
                // The new target is created with the defaults: no mipmap, 24-bit depth and the
                // device's multisampling. With preserve true, its contents survive between frames.
                target = device.BeginRenderTarget(width, height, clearColor, false, GraphicsManager.PreferredSurfaceFormat, DepthFormat.Depth24, device.PresentationParameters.MultiSampleCount, preserve);
            }
            else {
                // A reused target is cleared to clearColor, so nothing from an earlier draw shows
                // through.
                BeginExistingRenderTarget(device, target, clearColor);
            }

           // drawProcedure runs while the render target is set on the device, so anything it draws
           // goes into the target, not the screen.
           drawProcedure.Invoke();

            // The returned target may be a different object from the one passed in. Callers must
            // store the return value and use it next time, or a new target is allocated on every
            // call.
            return device.EndRenderTarget(target);
        }
        /// <summary>
        /// Cashes a <see cref="RenderTarget2D"/> with a procedure of type <see cref="Action"/> , copying the existing one if not niull or not disposed. It uses transparent initial color.
        /// </summary>
        /// <param name="device">The Graphics device</param>
        /// <param name="target">The target to copy off of</param>
        /// <param name="width">The width of the new render target</param>
        /// <param name="height">The height of the render target</param>
        /// <param name="drawProcedure">The procedure to draw</param>
        /// <returns></returns>
        public static RenderTarget2D DrawToTexture(this GraphicsDevice device, RenderTarget2D target, int width, int height, System.Action drawProcedure) {
            return DrawToTexture(device, target, width, height, Color.Transparent, drawProcedure);
        }
        /// <summary>
        /// Uses the passed procedure to draw
        /// </summary>
        /// <param name="device">The Graphics device</param>
        /// <param name="width">The width of the new render target</param>
        /// <param name="height">The height of the render target</param>
        /// <param name="clearColor">The color of the initial <see cref="RenderTarget2D"/></param>
        /// <param name="drawProcedure">The procedure to draw</param>
        /// <returns></returns>
        public static RenderTarget2D DrawToTexture(this GraphicsDevice device, int width, int height, Color clearColor, Action drawProcedure) {
            RenderTarget2D targ = device.BeginRenderTarget(width, height, clearColor);
            drawProcedure.Invoke();
            return device.EndRenderTarget(targ);
        }
        /// <summary>
        /// Uses the passed procedure to draw
        /// </summary>
        /// <param name="device">The Graphics device</param>
        /// <param name="width">The width of the new render target</param>
        /// <param name="height">The height of the render target</param>
        /// <param name="drawProcedure">The procedure to draw</param>
        /// <returns></returns>
        public static RenderTarget2D DrawToTexture(this GraphicsDevice device, int width, int height, Action drawProcedure) {
            RenderTarget2D targ = device.BeginRenderTarget(width, height, Color.Transparent);
            drawProcedure.Invoke();
            return device.EndRenderTarget(targ);
        }

        /// <summary>
        /// Easily draws a line from point, to point with a single color
        /// </summary>
        /// <param name="spriteBatch">the <see cref="SpriteBatch"/> to write to</param>
        /// <param name="start">The start of the line</param>
        /// <param name="end">The stop of the line</param>
        /// <param name="color">The color to make it</param>
        public static void DrawLine(this SpriteBatch spriteBatch, Vector2 start, Vector2 end, Color color, float thickness=2) {
            // The line is a stretched, rotated quad. Its length and angle both come from this
            // vector. For example, start (0,0) and end (3,4) give length 5.
            var edge = end - start;

            // The origin (0, 0.5) sits halfway down the texture's height, so the thickness spreads
            // evenly on both sides of the line. The x scale stretches the texture along the edge
            // and the y scale sets the thickness.
            spriteBatch.Draw(Xel.Graphics.BlankPixel,
                             start,
                             null,
                             color,
                             edge.Angle(),
                             new Vector2(0f, .5f),
                             new Vector2(edge.Length(), thickness),
                             SpriteEffects.None, 0);
        }

        /// <summary>
        /// Draws a string to the passed <see cref="SpriteBatch"/>
        /// </summary>
        /// <param name="sb">The <see cref="SpriteBatch"/> provided to write from</param>
        /// <param name="text">The string to write</param>
        /// <param name="x">The x of the string</param>
        /// <param name="y">The y of the string</param>
        /// <param name="color">The color of the string</param>
        public static void DrawString(this SpriteBatch sb, SpriteFont font, string text, float x, float y, Color color) {
            sb.DrawString(font, text, new Vector2(x, y), color);
        }
        /// <summary>
        /// Draws a string to the passed <see cref="SpriteBatch"/>
        /// </summary>
        /// <param name="sb">The <see cref="SpriteBatch"/> provided to write from</param>
        /// <param name="text">The string to write</param>
        /// <param name="x">The x of the string</param>
        /// <param name="y">The y of the string</param>
        /// <param name="color">The color of the string</param>
        /// <param name="scale">The scale of the string</param>
        public static void DrawString(this SpriteBatch sb, SpriteFont font, string text, float x, float y, Color color, float scale) {
            // No rotation, origin at the top left, and uniform scale. The position (x, y) is
            // therefore the top-left corner of the scaled text.
            sb.DrawString(font, text, new Vector2(x, y), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Draws a string to the passed <see cref="SpriteBatch"/>
        /// </summary>
        /// <param name="sb">The <see cref="SpriteBatch"/> provided to write from</param>
        /// <param name="text">The string to write</param>
        /// <param name="x">The x of the string</param>
        /// <param name="y">The y of the string</param>
        /// <param name="color">The color of the string</param>
        public static void DrawString(this SpriteBatch sb, string text, float x, float y, Color color) {
            // Overloads without a font use the default asset font.
            sb.DrawString(Xel.Assets.DefaultFont, text, x, y, color);
        }

        /// <summary>
        /// Draws a string to the passed <see cref="SpriteBatch"/>
        /// </summary>
        /// <param name="sb">The <see cref="SpriteBatch"/> provided to write from</param>
        /// <param name="text">The string to write</param>
        /// <param name="x">The x of the string</param>
        /// <param name="y">The y of the string</param>
        /// <param name="color">The color of the string</param>
        public static void DrawString(this SpriteBatch sb, SpriteFont font, string text, float x, float y, IColor color) {
            // IColor overloads convert to an XNA Color and defer to the Color versions.
            sb.DrawString(font, text, x, y, color.ToXNA());
        }

        /// <summary>
        /// Draws a string to the passed <see cref="SpriteBatch"/>
        /// </summary>
        /// <param name="sb">The <see cref="SpriteBatch"/> provided to write from</param>
        /// <param name="text">The string to write</param>
        /// <param name="x">The x of the string</param>
        /// <param name="y">The y of the string</param>
        /// <param name="color">The color of the string</param>
        /// <param name="scale">The scale of the string</param>
        public static void DrawString(this SpriteBatch sb, SpriteFont font, string text, float x, float y, IColor color, float scale) {
            sb.DrawString(font, text, x, y, color.ToXNA(), scale);
        }

        /// <summary>
        /// Draws a string to the passed <see cref="SpriteBatch"/>
        /// </summary>
        /// <param name="sb">The <see cref="SpriteBatch"/> provided to write from</param>
        /// <param name="text">The string to write</param>
        /// <param name="x">The x of the string</param>
        /// <param name="y">The y of the string</param>
        /// <param name="color">The color of the string</param>
        public static void DrawString(this SpriteBatch sb, string text, float x, float y, IColor color) {
            sb.DrawString(Xel.Assets.DefaultFont, text, x, y, color);
        }

        /// <summary>
        /// Draws a string to the passed <see cref="SpriteBatch"/>
        /// </summary>
        /// <param name="sb">The <see cref="SpriteBatch"/> provided to write from</param>
        /// <param name="text">The string to write</param>
        /// <param name="pos">The position to write the string at</param>
        /// <param name="color">The color of the string</param>
        public static void DrawString(this SpriteBatch sb, string text, Vector2 pos, Color color) {
            sb.DrawString(Xel.Assets.DefaultFont, text, pos, color);
        }

        /// <summary>
        /// Draws a string to the passed <see cref="SpriteBatch"/>
        /// </summary>
        /// <param name="sb">The <see cref="SpriteBatch"/> provided to write from</param>
        /// <param name="text">The string to write</param>
        /// <param name="pos">The position to write the string at</param>
        /// <param name="color">The color of the string</param>
        public static void DrawString(this SpriteBatch sb, SpriteFont font, string text, Vector2 pos, IColor color) {
            sb.DrawString(font, text, pos, color.ToXNA());
        }

        /// <summary>
        /// Draws a string to the passed <see cref="SpriteBatch"/>
        /// </summary>
        /// <param name="sb">The <see cref="SpriteBatch"/> provided to write from</param>
        /// <param name="text">The string to write</param>
        /// <param name="pos">The position to write the string at</param>
        /// <param name="color">The color of the string</param>
        public static void DrawString(this SpriteBatch sb, string text, Vector2 pos, IColor color) {
            sb.DrawString(Xel.Assets.DefaultFont, text, pos, color);
        }

        /// <summary>
        /// gets data from texture2d
        /// </summary>
        /// <param name="tex">the texture to extract color data from</param>
        public static Color[] GetData(this Texture2D tex) {
            // Allocates one Color per pixel, width times height, and fills it from the texture.
            Color[] colors = new Color[tex.Width * tex.Height];
            tex.GetData(colors);

            return colors;
        }

        /// <summary>
        /// The result is a single sphere that encloses every mesh, in model space after bone
        /// transforms.
        /// </summary>
        public static BoundingSphere MeasureModel(this Model model) {
            List<BoundingSphere> spheres = new List<BoundingSphere>();

            // Absolute bone transforms are needed because each mesh bounding sphere is in its
            // parent bone's local space. A mesh under a nested bone would otherwise be measured in
            // the wrong place.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            BoundingSphere sphere;
            for(int i = 0;i < model.Meshes.Count;i++) {
                ModelMesh mesh = model.Meshes[i];
                Matrix meshTransform = transforms[mesh.ParentBone.Index];
                // Transforms each mesh sphere into model space before merging.
                mesh.BoundingSphere.Transform(ref meshTransform, out sphere);

                spheres.Add(sphere);
            }

            // Merging the spheres of all meshes gives one sphere that contains all of them.
            sphere = XELMath.MergeSpheres(spheres);

            return sphere;
        }

        public static void ForEachMeshPart(this Model model, Action<ModelMeshPart> doOnEach) {
            // A null action does nothing instead of throwing.
            if (doOnEach == null) return;
            for (int i = 0; i < model.Meshes.Count; i++) {
                for (int j = 0; j < model.Meshes[i].MeshParts.Count; j++) {
                    doOnEach(model.Meshes[i].MeshParts[j]);
                }
            }
        }

        public static void Draw(this Model m, Transform w, Matrix v, Matrix p) {
            m.Draw(w.ToMatrix(), v, p);
        }
        /// <summary>
        /// Identity world, view and projection matrices draw the model in its raw coordinates.
        /// </summary>
        public static void Draw(this Model m) {
            m.Draw(Matrix.Identity, Matrix.Identity, Matrix.Identity);
        }
        /// <summary>
        /// Draws tpassed model using the <see cref="ModelMesh"/>'s <see cref="Effect"/>s
        /// </summary>
        /// <param name="m">The <see cref="Model"/> to draw</param>
        /// <param name="w">The transform to apply to the model</param>
        /// <param name="v">The view matrix you use</param>
        /// <param name="p">The projection matrix you use</param>
        public static void DrawUsingMeshEffects(this Model m, Transform w, Matrix v, Matrix p) {
            // Absolute bone transforms, so a mesh under nested bones gets its parents' transforms too.
            Matrix[] bones = new Matrix[m.Bones.Count];
            m.CopyAbsoluteBoneTransformsTo(bones);
            foreach (ModelMesh mesh in m.Meshes) {
                // The foreach casts each effect to BasicEffect, so a mesh with any other effect
                // type throws InvalidCastException here.
                foreach (BasicEffect effect in mesh.Effects) {
                    effect.EnableDefaultLighting();
                    effect.View = v;
                    effect.Projection = p;
                    // The bone transform is applied first, then the Transform's scale, rotation
                    // and translation. Matrix products in XNA apply left to right, so this order
                    // scales before rotating and rotates before moving.
                    effect.World = bones[mesh.ParentBone.Index] * w.ScaleMatrix * w.RotationMatrix * w.TranslationMatrix;
                    // Applies the first pass of the current technique after the matrices are set,
                    // ahead of mesh.Draw.
                    effect.ApplyDefaultPass();
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Returns the viewport that was active before the swap, so the caller can pass it back in
        /// to restore it.
        /// </summary>
        public static Viewport SwapViewports(this GraphicsDevice device, Viewport newViewport) {
            Viewport backVP = device.Viewport;
            device.Viewport = newViewport;
            return backVP;
        }

        public static Rectangle ToScreenRect(this Viewport vp, Vector3 topLeftPoint3D, Vector3 bottomRightPoint3D, Matrix view, Matrix projection) {
            Vector3 tl = vp.Project(topLeftPoint3D, view, projection);
            Vector3 br = vp.Project(bottomRightPoint3D, view, projection);
            // Taking the absolute value keeps the width and height positive even if the projected
            // corners come out flipped, as happens when the screen's y axis points down.
            float width = Math.Abs(br.X - tl.X);
            float height = Math.Abs(br.Y - tl.Y);
            Vector2 center = new Vector2((tl.X + br.X) / 2, (tl.Y + br.Y) / 2);
            // Example: corners projected to (10,50) and (110,20) give width 100, height 30 and
            // center (60,35), so the rectangle is (10,20,100,30). The casts truncate fractions.
            return new Rectangle((int)(center.X - width / 2), (int)(center.Y - height / 2), (int)width, (int)height);
        }


        /// <summary>
        /// <see cref="Viewport.Project(Vector3, Matrix, Matrix, Matrix)">Suggested</see> <see cref="Matrix.Identity"/> for world matrix.
        /// </summary>
        public static Vector3 Project(this Viewport vp, Vector3 point, Matrix view, Matrix projection) {
            return vp.Project(point, projection, view, Matrix.Identity);
        }
        /// <summary>
        /// Uses the camera's <see cref="Transform.Matrix"/> and <see cref="Camera.Projection"/>
        /// </summary>
        public static Vector3 Project(this Viewport vp, Vector3 point, Camera cam) {
            return vp.Project(point, cam.View, cam.Projection);
        }

        /// <summary>
        /// <see cref="Viewport.Unproject(Vector3, Matrix, Matrix, Matrix)">Suggested</see> <see cref="Matrix.Identity"/> for world matrix.
        /// </summary>
        public static Vector3 Unproject(this Viewport vp, Vector3 point, Matrix view, Matrix projection) {
            return vp.Unproject(point, projection, view, Matrix.Identity);
        }
        /// <summary>
        /// Uses the camera's <see cref="Transform.Matrix"/> and <see cref="Camera.Projection"/>
        /// </summary>
        public static Vector3 Unproject(this Viewport vp, Vector3 point, Camera cam) {
            return vp.Unproject(point, cam.View, cam.Projection);
        }

        public static void SetViewProjection(this BasicEffect e, Camera cam) {
            e.View = cam.View;
            e.Projection = cam.Projection;
        }

        public static void ApplyDefaultPass(this Effect effect) {
            // Applies only the first pass of the current technique. Effects with several passes
            // need ApplyAll or their own loop.
            effect.CurrentTechnique.Passes[0].Apply();
        }
        public static void ApplyDefault(this EffectTechnique tech) {
            tech.Passes[0].Apply();
        }

        public static void ApplyFirst(this EffectPassCollection passes) { passes[0].Apply(); }
        /// <summary>
        /// Applies the passes in order, with no draw call between them.
        /// </summary>
        public static void ApplyAll(this EffectPassCollection passes) { for (int i = 0; i < passes.Count; i++) passes[i].Apply(); }
    }
}
