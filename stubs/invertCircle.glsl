// Stand-in for the invertCircle effect: MonoGame's effect compiler cannot run on these machines,
// so this pixel shader is written by hand in GLSL and packed into invertCircle.xnb by
// PackEffect.cs. Inside the circle of `radius` pixels around `center`, on a screen of `size`
// pixels, the colours are inverted; elsewhere they pass unchanged.
#ifdef GL_ES
precision mediump float;
#endif
uniform vec4 ps_uniforms_vec4[3]; // [0].x radius, [1].xy center, [2].xy size
uniform sampler2D ps_s0;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
    vec4 color = texture2D(ps_s0, vTexCoord0.xy) * vFrontColor;
    vec2 pixel = vTexCoord0.xy * ps_uniforms_vec4[2].xy;
    if (distance(pixel, ps_uniforms_vec4[1].xy) < ps_uniforms_vec4[0].x)
    {
        color.rgb = vec3(1.0) - color.rgb;
    }
    gl_FragColor = color;
}
