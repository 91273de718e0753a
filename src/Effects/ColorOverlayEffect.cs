/*
 * Pixel shader effect that overlays a color on the rendered input, exposing the sampler and the
 * color as dependency properties that feed shader registers.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace SolmeRel.Effects
{
    public class ColorOverlayEffect : ShaderEffect
    {
        /// <summary>
        /// Loaded once from the application's embedded shader resource and shared by every
        /// instance.
        /// </summary>
        private static readonly PixelShader m_PixelShader = new PixelShader()
        {
            UriSource = new Uri("pack://application:,,,/SolmeRel;component/Resources/Shaders/ColorOverlayEffect.ps.bin")
        };

        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(ColorOverlayEffect), 0);
        /// <summary>
        /// Changes go to shader constant register 0; the default is white.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(ColorOverlayEffect), new UIPropertyMetadata(Colors.White, PixelShaderConstantCallback(0)));

        public ColorOverlayEffect()
        {
            PixelShader = m_PixelShader;
            // Pushes the initial values to the shader, since the callbacks only run when a value
            // changes.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(ColorProperty);
        }

        public Brush Input
        {
            get => (Brush)GetValue(InputProperty);
            set => SetValue(InputProperty, value);
        }
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }
}
