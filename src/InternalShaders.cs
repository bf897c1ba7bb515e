/*
 * Provides the source text of a hidden Unity screen-space shader that reads the camera depth
 * buffer and writes a per-pixel motion vector, with one variant chosen by the running engine's
 * major version. The only entry point is the static ReprojectionVectors property. It returns one
 * of two verbatim string literals, or an empty string, and holds no state, so it may be read any
 * number of times in any order. The shader samples _CameraDepthTexture and reads the uniforms
 * _EFLOW_MATRIX_CURR_REPROJ, _EFLOW_MOTION_SCALE, _EFLOW_MAX_VELOCITY and _EFLOW_RCP_MAX_VELOCITY,
 * so the material drawing it must supply them. Each pixel gets a packed direction and a clamped
 * speed in color, and the sampled depth is written back as fragment depth.
 */
using UnityEngine;

/// <summary>
/// Sealed and holding a single static property, so nothing ever needs an instance of it; internal
/// keeps the shader text inside this assembly.
/// </summary>
internal sealed class InternalShaders
{
	/// <summary>
	/// The returned text declares the shader "Hidden/Easyflow/ReprojectionVectors". By Unity
	/// convention the "Hidden/" prefix keeps it out of the shader picker. It has one SubShader with
	/// one pass and FallBack Off, so a platform with no matching subprogram gets no substitute
	/// shader. Any change to the math must be made in every backend block of both variants: ARB
	/// assembly, D3D9 assembly, GLSL ES source and the D3D11 blobs. The variants share the fragment
	/// logic and differ only in which backends they carry.
	/// </summary>
	internal static string ReprojectionVectors
	{
		// The getter only selects among constant literals, and C# string literals are interned, so
		// repeated reads of the same branch return the same string object without building
		// anything. Inside the @"..." literals every doubled quote "" stands for one quote
		// character in the shader text. For example, ""Hidden/Easyflow/ReprojectionVectors""
		// reaches the shader parser as "Hidden/Easyflow/ReprojectionVectors", and """" becomes an
		// empty "" default texture name. Any quote added when editing must be doubled the same
		// way.
		get
		{
			// The test is a plain prefix match on Application.unityVersion. Because the dot is
			// part of the prefix, "4.6.1f1" matches while a leading "40." or "14." would not. The
			// "4." and "3." prefixes cannot both match one string, so the order of the two checks
			// does not change the result.
			if (Application.unityVersion.StartsWith("4."))
			{
				// This variant carries vertex and fragment programs for opengl, d3d9, d3d11, gles,
				// glesdesktop and d3d11_9x. Pass state is Cull Off, ZTest Always, Blend Off and
				// ZWrite On, so every covered pixel runs the fragment program and overwrites both
				// color and depth. Per pixel, depth is sampled at the second texcoord and the
				// position is built as (uv*2-1, depth, 1). That position is multiplied by
				// _EFLOW_MATRIX_CURR_REPROJ and divided by its w, and the difference is scaled by
				// _EFLOW_MOTION_SCALE. Example: a difference of (0.03,0.04) at scale 10 gives
				// (0.3,0.4) with length 0.5 and direction (0.6,0.8), stored as (0.8,0.9); with max
				// 0.25 and reciprocal 4, speed is min(0.5,0.25)*4 = 1.
				return @"
		Shader ""Hidden/Easyflow/ReprojectionVectors"" {
			Properties {
				_MainTex (""-"", 2D) = """" {}
			}
			SubShader {
				Cull Off ZTest Always Blend Off Fog { Mode Off }
				ZWrite On
				Pass {
					Program ""vp"" {
						// Vertex combos: 1
						//   opengl - ALU: 6 to 6
						//   d3d9 - ALU: 14 to 14
						//   d3d11 - ALU: 3 to 3, TEX: 0 to 0, FLOW: 1 to 1
						//   d3d11_9x - ALU: 3 to 3, TEX: 0 to 0, FLOW: 1 to 1
						SubProgram ""opengl "" {
						Keywords { }
						Bind ""vertex"" Vertex
						Bind ""texcoord"" TexCoord0
						""!!ARBvp1.0
						# 6 ALU
						PARAM c[5] = { program.local[0],
								state.matrix.mvp };
						MOV result.texcoord[0].xy, vertex.texcoord[0];
						MOV result.texcoord[1].xy, vertex.texcoord[0];
						DP4 result.position.w, vertex.position, c[4];
						DP4 result.position.z, vertex.position, c[3];
						DP4 result.position.y, vertex.position, c[2];
						DP4 result.position.x, vertex.position, c[1];
						END
						# 6 instructions, 0 R-regs
						""
						}

						SubProgram ""d3d9 "" {
						Keywords { }
						Bind ""vertex"" Vertex
						Bind ""texcoord"" TexCoord0
						Matrix 0 [glstate_matrix_mvp]
						Vector 4 [_MainTex_TexelSize]
						""vs_2_0
						; 14 ALU
						def c5, 0.00000000, 1.00000000, 0, 0
						dcl_position0 v0
						dcl_texcoord0 v1
						mov r0.x, c5
						slt r0.x, c4.y, r0
						max r0.x, -r0, r0
						slt r0.x, c5, r0
						add r0.y, -r0.x, c5
						mul r0.z, v1.y, r0.y
						add r0.y, -v1, c5
						mad oT1.y, r0.x, r0, r0.z
						mov oT0.xy, v1
						dp4 oPos.w, v0, c3
						dp4 oPos.z, v0, c2
						dp4 oPos.y, v0, c1
						dp4 oPos.x, v0, c0
						mov oT1.x, v1
						""
						}

						SubProgram ""d3d11 "" {
						Keywords { }
						Bind ""vertex"" Vertex
						Bind ""texcoord"" TexCoord0
						ConstBuffer ""$Globals"" 112 // 32 used size, 6 vars
						Vector 16 [_MainTex_TexelSize] 4
						ConstBuffer ""UnityPerDraw"" 336 // 64 used size, 6 vars
						Matrix 0 [glstate_matrix_mvp] 4
						BindCB ""$Globals"" 0
						BindCB ""UnityPerDraw"" 1
						// 9 instructions, 1 temp regs, 0 temp arrays:
						// ALU 3 float, 0 int, 0 uint
						// TEX 0 (0 load, 0 comp, 0 bias, 0 grad)
						// FLOW 1 static, 0 dynamic
						""vs_4_0
						eefiecedjefcjabegaobnpdknbjhpiiekacfieikabaaaaaahmacaaaaadaaaaaa
						cmaaaaaaiaaaaaaapaaaaaaaejfdeheoemaaaaaaacaaaaaaaiaaaaaadiaaaaaa
						aaaaaaaaaaaaaaaaadaaaaaaaaaaaaaaapapaaaaebaaaaaaaaaaaaaaaaaaaaaa
						adaaaaaaabaaaaaaadadaaaafaepfdejfeejepeoaafeeffiedepepfceeaaklkl
						epfdeheogiaaaaaaadaaaaaaaiaaaaaafaaaaaaaaaaaaaaaabaaaaaaadaaaaaa
						aaaaaaaaapaaaaaafmaaaaaaaaaaaaaaaaaaaaaaadaaaaaaabaaaaaaadamaaaa
						fmaaaaaaabaaaaaaaaaaaaaaadaaaaaaabaaaaaaamadaaaafdfgfpfagphdgjhe
						gjgpgoaafeeffiedepepfceeaaklklklfdeieefcieabaaaaeaaaabaagbaaaaaa
						fjaaaaaeegiocaaaaaaaaaaaacaaaaaafjaaaaaeegiocaaaabaaaaaaaeaaaaaa
						fpaaaaadpcbabaaaaaaaaaaafpaaaaaddcbabaaaabaaaaaaghaaaaaepccabaaa
						aaaaaaaaabaaaaaagfaaaaaddccabaaaabaaaaaagfaaaaadmccabaaaabaaaaaa
						giaaaaacabaaaaaadiaaaaaipcaabaaaaaaaaaaafgbfbaaaaaaaaaaaegiocaaa
						abaaaaaaabaaaaaadcaaaaakpcaabaaaaaaaaaaaegiocaaaabaaaaaaaaaaaaaa
						agbabaaaaaaaaaaaegaobaaaaaaaaaaadcaaaaakpcaabaaaaaaaaaaaegiocaaa
						abaaaaaaacaaaaaakgbkbaaaaaaaaaaaegaobaaaaaaaaaaadcaaaaakpccabaaa
						aaaaaaaaegiocaaaabaaaaaaadaaaaaapgbpbaaaaaaaaaaaegaobaaaaaaaaaaa
						dbaaaaaibcaabaaaaaaaaaaabkiacaaaaaaaaaaaabaaaaaaabeaaaaaaaaaaaaa
						aaaaaaaiccaabaaaaaaaaaaabkbabaiaebaaaaaaabaaaaaaabeaaaaaaaaaiadp
						dhaaaaajiccabaaaabaaaaaaakaabaaaaaaaaaaabkaabaaaaaaaaaaabkbabaaa
						abaaaaaadgaaaaafhccabaaaabaaaaaaegbabaaaabaaaaaadoaaaaab""
						}

						SubProgram ""gles "" {
						Keywords { }
						""!!GLES
						#define SHADER_API_GLES 1
						#define tex2D texture2D


						#ifdef VERTEX
						#define gl_ModelViewProjectionMatrix glstate_matrix_mvp
						uniform mat4 glstate_matrix_mvp;

						varying highp vec2 xlv_TEXCOORD1;
						varying highp vec2 xlv_TEXCOORD0;

						attribute vec4 _glesMultiTexCoord0;
						attribute vec4 _glesVertex;
						void main ()
						{
						  vec2 tmpvar_1;
						  tmpvar_1 = _glesMultiTexCoord0.xy;
						  gl_Position = (gl_ModelViewProjectionMatrix * _glesVertex);
						  xlv_TEXCOORD0 = tmpvar_1;
						  xlv_TEXCOORD1 = tmpvar_1;
						}



						#endif
						#ifdef FRAGMENT

						#define SHADER_API_GLES 1
						#define SHADER_API_MOBILE 1

						#line 150
						struct v2f_vertex_lit {
							highp vec2 uv;
							lowp vec4 diff;
							lowp vec4 spec;
						};
						#line 186
						struct v2f_img {
							highp vec4 pos;
							mediump vec2 uv;
						};
						#line 180
						struct appdata_img {
							highp vec4 vertex;
							mediump vec2 texcoord;
						};
						#line 306
						struct v2f {
							highp vec4 pos;
							highp vec2 uv;
							highp vec2 uv_rt;
						};
						#line 328
						struct f2b {
							mediump vec4 color;
							highp float depth;
						};
						uniform highp vec4 _Time;
						uniform highp vec4 _SinTime;
						#line 3
						uniform highp vec4 _CosTime;
						uniform highp vec4 unity_DeltaTime;
						uniform highp vec3 _WorldSpaceCameraPos;
						uniform highp vec4 _ProjectionParams;
						#line 7
						uniform highp vec4 _ScreenParams;
						uniform highp vec4 _ZBufferParams;
						uniform highp vec4 unity_CameraWorldClipPlanes[6];
						uniform highp vec4 _WorldSpaceLightPos0;
						#line 11
						uniform highp vec4 _LightPositionRange;
						uniform highp vec4 unity_4LightPosX0;
						uniform highp vec4 unity_4LightPosY0;
						uniform highp vec4 unity_4LightPosZ0;
						#line 15
						uniform highp vec4 unity_4LightAtten0;
						uniform highp vec4 unity_LightColor[4];
						uniform highp vec4 unity_LightPosition[4];
						uniform highp vec4 unity_LightAtten[4];
						#line 19
						uniform highp vec4 unity_SHAr;
						uniform highp vec4 unity_SHAg;
						uniform highp vec4 unity_SHAb;
						uniform highp vec4 unity_SHBr;
						#line 23
						uniform highp vec4 unity_SHBg;
						uniform highp vec4 unity_SHBb;
						uniform highp vec4 unity_SHC;
						uniform highp vec3 unity_LightColor0;
						uniform highp vec3 unity_LightColor1;
						uniform highp vec3 unity_LightColor2;
						uniform highp vec3 unity_LightColor3;
						#line 27
						uniform highp vec4 unity_ShadowSplitSpheres[4];
						uniform highp vec4 unity_ShadowSplitSqRadii;
						uniform highp vec4 unity_LightShadowBias;
						uniform highp vec4 _LightSplitsNear;
						#line 31
						uniform highp vec4 _LightSplitsFar;
						uniform highp mat4 unity_World2Shadow[4];
						uniform highp vec4 _LightShadowData;
						uniform highp vec4 unity_ShadowFadeCenterAndType;
						#line 35



						uniform highp mat4 _Object2World;
						#line 39
						uniform highp mat4 _World2Object;
						uniform highp vec4 unity_Scale;
						uniform highp mat4 glstate_matrix_transpose_modelview0;

						#line 43




						#line 47

						uniform highp mat4 unity_MatrixV;
						uniform highp mat4 unity_MatrixVP;
						uniform lowp vec4 unity_ColorSpaceGrey;
						#line 76
						#line 81
						#line 86
						#line 90
						#line 95
						#line 119
						#line 136
						#line 157
						#line 165
						#line 192
						#line 205
						#line 214
						#line 219
						#line 228
						#line 233
						#line 242
						#line 259
						#line 264
						#line 290
						#line 298
						#line 302
						#line 313
						uniform sampler2D _CameraDepthTexture;
						uniform sampler2D _MainTex;
						uniform highp vec4 _MainTex_TexelSize;
						uniform highp mat4 _EFLOW_MATRIX_CURR_REPROJ;
						#line 317
						uniform highp float _EFLOW_MOTION_SCALE;
						uniform highp float _EFLOW_MAX_VELOCITY;
						uniform highp float _EFLOW_RCP_MAX_VELOCITY;
						#line 334
						f2b frag( in v2f i );
						#line 334
						f2b frag( in v2f i ) {
							highp float depth = texture2D( _CameraDepthTexture, i.uv_rt).x;
							highp vec4 pos_curr = vec4( ((i.uv.xy * 2.0) - 1.0), depth, 1.0);
							#line 338
							highp vec4 pos_prev = (_EFLOW_MATRIX_CURR_REPROJ * pos_curr);
							pos_prev = (pos_prev / pos_prev.w);
							pos_curr = (pos_curr / pos_curr.w);
							mediump vec4 motion = ((pos_curr - pos_prev) * _EFLOW_MOTION_SCALE);
							#line 342
							motion.z = length(motion.xy);
							motion.xy = (((motion.xy / motion.z) * 0.5) + 0.5);
							motion.z = (min( motion.z, _EFLOW_MAX_VELOCITY) * _EFLOW_RCP_MAX_VELOCITY);
							f2b o;
							#line 346
							o.color = vec4( motion.xyz, 0.0);
							o.depth = depth;
							return o;
						}
						varying highp vec2 xlv_TEXCOORD0;
						varying highp vec2 xlv_TEXCOORD1;
						void main() {
							f2b xl_retval;
							v2f xlt_i;
							xlt_i.pos = vec4(0.0);
							xlt_i.uv = vec2(xlv_TEXCOORD0);
							xlt_i.uv_rt = vec2(xlv_TEXCOORD1);
							xl_retval = frag( xlt_i);
							gl_FragData[0] = vec4( xl_retval.color);
							gl_FragDepth = float( xl_retval.depth);
						}
						/* NOTE: GLSL optimization failed
						0:361(15): error: `gl_FragDepth' undeclared
						0:361(15): error: type mismatch
						*/


						#endif""
						}

						SubProgram ""glesdesktop "" {
						Keywords { }
						""!!GLES
						#define SHADER_API_GLES 1
						#define tex2D texture2D


						#ifdef VERTEX
						#define gl_ModelViewProjectionMatrix glstate_matrix_mvp
						uniform mat4 glstate_matrix_mvp;

						varying highp vec2 xlv_TEXCOORD1;
						varying highp vec2 xlv_TEXCOORD0;

						attribute vec4 _glesMultiTexCoord0;
						attribute vec4 _glesVertex;
						void main ()
						{
						  vec2 tmpvar_1;
						  tmpvar_1 = _glesMultiTexCoord0.xy;
						  gl_Position = (gl_ModelViewProjectionMatrix * _glesVertex);
						  xlv_TEXCOORD0 = tmpvar_1;
						  xlv_TEXCOORD1 = tmpvar_1;
						}



						#endif
						#ifdef FRAGMENT

						#define SHADER_API_GLES 1
						#define SHADER_API_DESKTOP 1

						#line 150
						struct v2f_vertex_lit {
							highp vec2 uv;
							lowp vec4 diff;
							lowp vec4 spec;
						};
						#line 186
						struct v2f_img {
							highp vec4 pos;
							mediump vec2 uv;
						};
						#line 180
						struct appdata_img {
							highp vec4 vertex;
							mediump vec2 texcoord;
						};
						#line 309
						struct v2f {
							highp vec4 pos;
							highp vec2 uv;
							highp vec2 uv_rt;
						};
						#line 331
						struct f2b {
							mediump vec4 color;
							highp float depth;
						};
						uniform highp vec4 _Time;
						uniform highp vec4 _SinTime;
						#line 3
						uniform highp vec4 _CosTime;
						uniform highp vec4 unity_DeltaTime;
						uniform highp vec3 _WorldSpaceCameraPos;
						uniform highp vec4 _ProjectionParams;
						#line 7
						uniform highp vec4 _ScreenParams;
						uniform highp vec4 _ZBufferParams;
						uniform highp vec4 unity_CameraWorldClipPlanes[6];
						uniform highp vec4 _WorldSpaceLightPos0;
						#line 11
						uniform highp vec4 _LightPositionRange;
						uniform highp vec4 unity_4LightPosX0;
						uniform highp vec4 unity_4LightPosY0;
						uniform highp vec4 unity_4LightPosZ0;
						#line 15
						uniform highp vec4 unity_4LightAtten0;
						uniform highp vec4 unity_LightColor[4];
						uniform highp vec4 unity_LightPosition[4];
						uniform highp vec4 unity_LightAtten[4];
						#line 19
						uniform highp vec4 unity_SHAr;
						uniform highp vec4 unity_SHAg;
						uniform highp vec4 unity_SHAb;
						uniform highp vec4 unity_SHBr;
						#line 23
						uniform highp vec4 unity_SHBg;
						uniform highp vec4 unity_SHBb;
						uniform highp vec4 unity_SHC;
						uniform highp vec3 unity_LightColor0;
						uniform highp vec3 unity_LightColor1;
						uniform highp vec3 unity_LightColor2;
						uniform highp vec3 unity_LightColor3;
						#line 27
						uniform highp vec4 unity_ShadowSplitSpheres[4];
						uniform highp vec4 unity_ShadowSplitSqRadii;
						uniform highp vec4 unity_LightShadowBias;
						uniform highp vec4 _LightSplitsNear;
						#line 31
						uniform highp vec4 _LightSplitsFar;
						uniform highp mat4 unity_World2Shadow[4];
						uniform highp vec4 _LightShadowData;
						uniform highp vec4 unity_ShadowFadeCenterAndType;
						#line 35



						uniform highp mat4 _Object2World;
						#line 39
						uniform highp mat4 _World2Object;
						uniform highp vec4 unity_Scale;
						uniform highp mat4 glstate_matrix_transpose_modelview0;

						#line 43




						#line 47

						uniform highp mat4 unity_MatrixV;
						uniform highp mat4 unity_MatrixVP;
						uniform lowp vec4 unity_ColorSpaceGrey;
						#line 76
						#line 81
						#line 86
						#line 90
						#line 95
						#line 119
						#line 136
						#line 157
						#line 165
						#line 192
						#line 205
						#line 214
						#line 219
						#line 228
						#line 233
						#line 242
						#line 259
						#line 264
						#line 278
						#line 282
						#line 286
						#line 316
						uniform sampler2D _CameraDepthTexture;
						uniform sampler2D _MainTex;
						uniform highp vec4 _MainTex_TexelSize;
						uniform highp mat4 _EFLOW_MATRIX_CURR_REPROJ;
						#line 320
						uniform highp float _EFLOW_MOTION_SCALE;
						uniform highp float _EFLOW_MAX_VELOCITY;
						uniform highp float _EFLOW_RCP_MAX_VELOCITY;
						#line 337
						f2b frag( in v2f i );
						#line 337
						f2b frag( in v2f i ) {
							highp float depth = texture2D( _CameraDepthTexture, i.uv_rt).x;
							highp vec4 pos_curr = vec4( ((i.uv.xy * 2.0) - 1.0), depth, 1.0);
							#line 341
							highp vec4 pos_prev = (_EFLOW_MATRIX_CURR_REPROJ * pos_curr);
							pos_prev = (pos_prev / pos_prev.w);
							pos_curr = (pos_curr / pos_curr.w);
							mediump vec4 motion = ((pos_curr - pos_prev) * _EFLOW_MOTION_SCALE);
							#line 345
							motion.z = length(motion.xy);
							motion.xy = (((motion.xy / motion.z) * 0.5) + 0.5);
							motion.z = (min( motion.z, _EFLOW_MAX_VELOCITY) * _EFLOW_RCP_MAX_VELOCITY);
							f2b o;
							#line 349
							o.color = vec4( motion.xyz, 0.0);
							o.depth = depth;
							return o;
						}
						varying highp vec2 xlv_TEXCOORD0;
						varying highp vec2 xlv_TEXCOORD1;
						void main() {
							f2b xl_retval;
							v2f xlt_i;
							xlt_i.pos = vec4(0.0);
							xlt_i.uv = vec2(xlv_TEXCOORD0);
							xlt_i.uv_rt = vec2(xlv_TEXCOORD1);
							xl_retval = frag( xlt_i);
							gl_FragData[0] = vec4( xl_retval.color);
							gl_FragDepth = float( xl_retval.depth);
						}
						/* NOTE: GLSL optimization failed
						0:364(15): error: `gl_FragDepth' undeclared
						0:364(15): error: type mismatch
						*/


						#endif""
						}

						SubProgram ""d3d11_9x "" {
						Keywords { }
						Bind ""vertex"" Vertex
						Bind ""texcoord"" TexCoord0
						ConstBuffer ""$Globals"" 112 // 32 used size, 6 vars
						Vector 16 [_MainTex_TexelSize] 4
						ConstBuffer ""UnityPerDraw"" 336 // 64 used size, 6 vars
						Matrix 0 [glstate_matrix_mvp] 4
						BindCB ""$Globals"" 0
						BindCB ""UnityPerDraw"" 1
						// 9 instructions, 1 temp regs, 0 temp arrays:
						// ALU 3 float, 0 int, 0 uint
						// TEX 0 (0 load, 0 comp, 0 bias, 0 grad)
						// FLOW 1 static, 0 dynamic
						""vs_4_0_level_9_3
						eefiecedfaiahbihjbmbgbajjagbjkmkdlpnchomabaaaaaalmadaaaaaeaaaaaa
						daaaaaaagmabaaaapiacaaaaemadaaaaebgpgodjdeabaaaadeabaaaaaaacpopp
						peaaaaaaeaaaaaaaacaaceaaaaaadmaaaaaadmaaaaaaceaaabaadmaaaaaaabaa
						abaaabaaaaaaaaaaabaaaaaaaeaaacaaaaaaaaaaaaaaaaaaabacpoppfbaaaaaf
						agaaapkaaaaaaaaaaaaaaamaaaaaiadpaaaaaaaabpaaaaacafaaaaiaaaaaapja
						bpaaaaacafaaabiaabaaapjaabaaaaacaaaaabiaagaaaakaamaaaaadaaaaabia
						abaaffkaaaaaaaiaaeaaaaaeaaaaaciaabaaffjaagaaffkaagaakkkaaeaaaaae
						aaaaaeoaaaaaaaiaaaaaffiaabaaffjaafaaaaadaaaaapiaaaaaffjaadaaoeka
						aeaaaaaeaaaaapiaacaaoekaaaaaaajaaaaaoeiaaeaaaaaeaaaaapiaaeaaoeka
						aaaakkjaaaaaoeiaaeaaaaaeaaaaapiaafaaoekaaaaappjaaaaaoeiaaeaaaaae
						aaaaadmaaaaappiaaaaaoekaaaaaoeiaabaaaaacaaaaammaaaaaoeiaabaaaaac
						aaaaaloaabaacejappppaaaafdeieefcieabaaaaeaaaabaagbaaaaaafjaaaaae
						egiocaaaaaaaaaaaacaaaaaafjaaaaaeegiocaaaabaaaaaaaeaaaaaafpaaaaad
						pcbabaaaaaaaaaaafpaaaaaddcbabaaaabaaaaaaghaaaaaepccabaaaaaaaaaaa
						abaaaaaagfaaaaaddccabaaaabaaaaaagfaaaaadmccabaaaabaaaaaagiaaaaac
						abaaaaaadiaaaaaipcaabaaaaaaaaaaafgbfbaaaaaaaaaaaegiocaaaabaaaaaa
						abaaaaaadcaaaaakpcaabaaaaaaaaaaaegiocaaaabaaaaaaaaaaaaaaagbabaaa
						aaaaaaaaegaobaaaaaaaaaaadcaaaaakpcaabaaaaaaaaaaaegiocaaaabaaaaaa
						acaaaaaakgbkbaaaaaaaaaaaegaobaaaaaaaaaaadcaaaaakpccabaaaaaaaaaaa
						egiocaaaabaaaaaaadaaaaaapgbpbaaaaaaaaaaaegaobaaaaaaaaaaadbaaaaai
						bcaabaaaaaaaaaaabkiacaaaaaaaaaaaabaaaaaaabeaaaaaaaaaaaaaaaaaaaai
						ccaabaaaaaaaaaaabkbabaiaebaaaaaaabaaaaaaabeaaaaaaaaaiadpdhaaaaaj
						iccabaaaabaaaaaaakaabaaaaaaaaaaabkaabaaaaaaaaaaabkbabaaaabaaaaaa
						dgaaaaafhccabaaaabaaaaaaegbabaaaabaaaaaadoaaaaabejfdeheoemaaaaaa
						acaaaaaaaiaaaaaadiaaaaaaaaaaaaaaaaaaaaaaadaaaaaaaaaaaaaaapapaaaa
						ebaaaaaaaaaaaaaaaaaaaaaaadaaaaaaabaaaaaaadadaaaafaepfdejfeejepeo
						aafeeffiedepepfceeaaklklepfdeheogiaaaaaaadaaaaaaaiaaaaaafaaaaaaa
						aaaaaaaaabaaaaaaadaaaaaaaaaaaaaaapaaaaaafmaaaaaaaaaaaaaaaaaaaaaa
						adaaaaaaabaaaaaaadamaaaafmaaaaaaabaaaaaaaaaaaaaaadaaaaaaabaaaaaa
						amadaaaafdfgfpfagphdgjhegjgpgoaafeeffiedepepfceeaaklklkl""
						}

						}
						Program ""fp"" {
						// Fragment combos: 1
						//   opengl - ALU: 21 to 21, TEX: 1 to 1
						//   d3d9 - ALU: 22 to 22, TEX: 1 to 1
						//   d3d11 - ALU: 10 to 10, TEX: 1 to 1, FLOW: 1 to 1
						//   d3d11_9x - ALU: 10 to 10, TEX: 1 to 1, FLOW: 1 to 1
						SubProgram ""opengl "" {
						Keywords { }
						Matrix 0 [_EFLOW_MATRIX_CURR_REPROJ]
						Float 4 [_EFLOW_MOTION_SCALE]
						Float 5 [_EFLOW_MAX_VELOCITY]
						Float 6 [_EFLOW_RCP_MAX_VELOCITY]
						SetTexture 0 [_CameraDepthTexture] 2D
						""!!ARBfp1.0
						OPTION ARB_precision_hint_fastest;
						# 21 ALU, 1 TEX
						PARAM c[8] = { program.local[0..6],
								{ 2, 1, 0.5, 0 } };
						TEMP R0;
						TEMP R1;
						TEX R0.x, fragment.texcoord[1], texture[0], 2D;
						MAD R1.xy, fragment.texcoord[0], c[7].x, -c[7].y;
						MOV R1.w, c[7].y;
						MOV R1.z, R0.x;
						DP4 R0.y, R1, c[3];
						DP4 R0.w, R1, c[1];
						RCP R0.y, R0.y;
						DP4 R0.z, R1, c[0];
						MUL R0.zw, R0, R0.y;
						MAD R0.zw, R1.xyxy, c[7].y, -R0;
						MUL R0.zw, R0, c[4].x;
						MUL R1.xy, R0.zwzw, R0.zwzw;
						ADD R0.y, R1.x, R1;
						RSQ R0.y, R0.y;
						MUL R0.zw, R0.y, R0;
						RCP R1.x, R0.y;
						MIN R0.y, R1.x, c[5].x;
						MAD result.color.xy, R0.zwzw, c[7].z, c[7].z;
						MUL result.color.z, R0.y, c[6].x;
						MOV result.depth.z, R0.x;
						MOV result.color.w, c[7];
						END
						# 21 instructions, 2 R-regs
						""
						}

						SubProgram ""d3d9 "" {
						Keywords { }
						Matrix 0 [_EFLOW_MATRIX_CURR_REPROJ]
						Float 4 [_EFLOW_MOTION_SCALE]
						Float 5 [_EFLOW_MAX_VELOCITY]
						Float 6 [_EFLOW_RCP_MAX_VELOCITY]
						SetTexture 0 [_CameraDepthTexture] 2D
						""ps_2_0
						; 22 ALU, 1 TEX
						dcl_2d s0
						def c7, 2.00000000, -1.00000000, 1.00000000, 0.50000000
						def c8, 0.00000000, 0, 0, 0
						dcl t0.xy
						dcl t1.xy
						texld r2, t1, s0
						mov r0.z, r2.x
						mad r1.xy, t0, c7.x, c7.y
						mov r1.z, r2.x
						mov r1.w, c7.z
						dp4 r0.x, r1, c3
						dp4 r3.y, r1, c1
						dp4 r3.x, r1, c0
						rcp r0.x, r0.x
						mul r0.xy, r3, r0.x
						mad r0.xy, r1, c7.z, -r0
						mul r3.xy, r0, c4.x
						mul_pp r0.xy, r3, r3
						add_pp r0.x, r0, r0.y
						rsq_pp r1.x, r0.x
						rcp_pp r0.x, r1.x
						mul_pp r1.xy, r1.x, r3
						min_pp r0.x, r0, c5
						mad r1.xy, r1, c7.w, c7.w
						mul r1.z, r0.x, c6.x
						mov_pp r1.w, c8.x
						mov_pp oC0, r1
						mov oDepth, r0.z
						""
						}

						SubProgram ""d3d11 "" {
						Keywords { }
						ConstBuffer ""$Globals"" 112 // 108 used size, 6 vars
						Matrix 32 [_EFLOW_MATRIX_CURR_REPROJ] 4
						Float 96 [_EFLOW_MOTION_SCALE]
						Float 100 [_EFLOW_MAX_VELOCITY]
						Float 104 [_EFLOW_RCP_MAX_VELOCITY]
						BindCB ""$Globals"" 0
						SetTexture 0 [_CameraDepthTexture] 2D 0
						// 18 instructions, 3 temp regs, 0 temp arrays:
						// ALU 10 float, 0 int, 0 uint
						// TEX 1 (0 load, 0 comp, 0 bias, 0 grad)
						// FLOW 1 static, 0 dynamic
						""ps_4_0
						eefiecedkhcfcngapeeemfcijoclfbbalhhppclcabaaaaaajmadaaaaadaaaaaa
						cmaaaaaajmaaaaaapaaaaaaaejfdeheogiaaaaaaadaaaaaaaiaaaaaafaaaaaaa
						aaaaaaaaabaaaaaaadaaaaaaaaaaaaaaapaaaaaafmaaaaaaaaaaaaaaaaaaaaaa
						adaaaaaaabaaaaaaadadaaaafmaaaaaaabaaaaaaaaaaaaaaadaaaaaaabaaaaaa
						amamaaaafdfgfpfagphdgjhegjgpgoaafeeffiedepepfceeaaklklklepfdeheo
						emaaaaaaacaaaaaaaiaaaaaadiaaaaaaaaaaaaaaaaaaaaaaadaaaaaaaaaaaaaa
						apaaaaaaecaaaaaaaaaaaaaaaaaaaaaaadaaaaaappppppppabaoaaaafdfgfpfe
						gbhcghgfheaafdfgfpeegfhahegiaaklfdeieefckeacaaaaeaaaaaaakjaaaaaa
						fjaaaaaeegiocaaaaaaaaaaaahaaaaaafkaaaaadaagabaaaaaaaaaaafibiaaae
						aahabaaaaaaaaaaaffffaaaagcbaaaaddcbabaaaabaaaaaagcbaaaadmcbabaaa
						abaaaaaagfaaaaadpccabaaaaaaaaaaagfaaaaacabmaaaaagiaaaaacadaaaaaa
						dcaaaaapdcaabaaaaaaaaaaaegbabaaaabaaaaaaaceaaaaaaaaaaaeaaaaaaaea
						aaaaaaaaaaaaaaaaaceaaaaaaaaaialpaaaaialpaaaaaaaaaaaaaaaadiaaaaai
						hcaabaaaabaaaaaafgafbaaaaaaaaaaaegidcaaaaaaaaaaaadaaaaaadcaaaaak
						hcaabaaaabaaaaaaegidcaaaaaaaaaaaacaaaaaaagaabaaaaaaaaaaaegacbaaa
						abaaaaaaefaaaaajpcaabaaaacaaaaaaogbkbaaaabaaaaaaeghobaaaaaaaaaaa
						aagabaaaaaaaaaaadcaaaaakhcaabaaaabaaaaaaegidcaaaaaaaaaaaaeaaaaaa
						agaabaaaacaaaaaaegacbaaaabaaaaaadgaaaaaeabmaaaaaakaabaaaacaaaaaa
						aaaaaaaihcaabaaaabaaaaaaegacbaaaabaaaaaaegidcaaaaaaaaaaaafaaaaaa
						aoaaaaahmcaabaaaaaaaaaaaagaebaaaabaaaaaakgakbaaaabaaaaaaaaaaaaai
						dcaabaaaaaaaaaaaogakbaiaebaaaaaaaaaaaaaaegaabaaaaaaaaaaadiaaaaai
						dcaabaaaaaaaaaaaegaabaaaaaaaaaaaagiacaaaaaaaaaaaagaaaaaaapaaaaah
						ecaabaaaaaaaaaaaegaabaaaaaaaaaaaegaabaaaaaaaaaaaelaaaaafecaabaaa
						aaaaaaaackaabaaaaaaaaaaaaoaaaaahdcaabaaaaaaaaaaaegaabaaaaaaaaaaa
						kgakbaaaaaaaaaaaddaaaaaiecaabaaaaaaaaaaackaabaaaaaaaaaaabkiacaaa
						aaaaaaaaagaaaaaadiaaaaaieccabaaaaaaaaaaackaabaaaaaaaaaaackiacaaa
						aaaaaaaaagaaaaaadcaaaaapdccabaaaaaaaaaaaegaabaaaaaaaaaaaaceaaaaa
						aaaaaadpaaaaaadpaaaaaaaaaaaaaaaaaceaaaaaaaaaaadpaaaaaadpaaaaaaaa
						aaaaaaaadgaaaaaficcabaaaaaaaaaaaabeaaaaaaaaaaaaadoaaaaab""
						}

						SubProgram ""gles "" {
						Keywords { }
						""!!GLES""
						}

						SubProgram ""glesdesktop "" {
						Keywords { }
						""!!GLES""
						}

						SubProgram ""d3d11_9x "" {
						Keywords { }
						ConstBuffer ""$Globals"" 112 // 108 used size, 6 vars
						Matrix 32 [_EFLOW_MATRIX_CURR_REPROJ] 4
						Float 96 [_EFLOW_MOTION_SCALE]
						Float 100 [_EFLOW_MAX_VELOCITY]
						Float 104 [_EFLOW_RCP_MAX_VELOCITY]
						BindCB ""$Globals"" 0
						SetTexture 0 [_CameraDepthTexture] 2D 0
						// 18 instructions, 3 temp regs, 0 temp arrays:
						// ALU 10 float, 0 int, 0 uint
						// TEX 1 (0 load, 0 comp, 0 bias, 0 grad)
						// FLOW 1 static, 0 dynamic
						""ps_4_0_level_9_3
						eefiecedlepeehnamikbfdhhambcmjmigjgpnndcabaaaaaafaafaaaaaeaaaaaa
						daaaaaaaoaabaaaaimaeaaaapmaeaaaaebgpgodjkiabaaaakiabaaaaaaacpppp
						heabaaaadeaaaaaaabaaciaaaaaadeaaaaaadeaaabaaceaaaaaadeaaaaaaaaaa
						aaaaacaaafaaaaaaaaaaaaaaabacppppfbaaaaafafaaapkaaaaaaaeaaaaaialp
						aaaaaaaaaaaaaadpbpaaaaacaaaaaaiaaaaaaplabpaaaaacaaaaaajaaaaiapka
						aeaaaaaeaaaaadiaaaaaoelaafaaaakaafaaffkaafaaaaadabaaahiaaaaaffia
						abaapekaaeaaaaaeabaaahiaaaaapekaaaaaaaiaabaaoeiaabaaaaacacaaadia
						aaaaollaecaaaaadacaaapiaacaaoeiaaaaioekaaeaaaaaeabaaahiaacaapeka
						acaaaaiaabaaoeiaabaaaaacaaaiapjaacaaaaiaacaaaaadabaaahiaabaaoeia
						adaapekaagaaaaacaaaaaeiaabaakkiaaeaaaaaeaaaaadiaabaaoeiaaaaakkib
						aaaaoeiaafaaaaadaaaacdiaaaaaoeiaaeaaaakafkaaaaaeaaaaceiaaaaaoeia
						aaaaoeiaafaakkkaahaaaaacaaaaceiaaaaakkiaafaaaaadaaaaadiaaaaakkia
						aaaaoeiaagaaaaacaaaaceiaaaaakkiaakaaaaadabaaabiaaeaaffkaaaaakkia
						afaaaaadabaaceiaabaaaaiaaeaakkkaaeaaaaaeabaacdiaaaaaoeiaafaappka
						afaappkaabaaaaacabaaciiaafaakkkaabaaaaacaaaicpiaabaaoeiappppaaaa
						fdeieefckeacaaaaeaaaaaaakjaaaaaafjaaaaaeegiocaaaaaaaaaaaahaaaaaa
						fkaaaaadaagabaaaaaaaaaaafibiaaaeaahabaaaaaaaaaaaffffaaaagcbaaaad
						dcbabaaaabaaaaaagcbaaaadmcbabaaaabaaaaaagfaaaaadpccabaaaaaaaaaaa
						gfaaaaacabmaaaaagiaaaaacadaaaaaadcaaaaapdcaabaaaaaaaaaaaegbabaaa
						abaaaaaaaceaaaaaaaaaaaeaaaaaaaeaaaaaaaaaaaaaaaaaaceaaaaaaaaaialp
						aaaaialpaaaaaaaaaaaaaaaadiaaaaaihcaabaaaabaaaaaafgafbaaaaaaaaaaa
						egidcaaaaaaaaaaaadaaaaaadcaaaaakhcaabaaaabaaaaaaegidcaaaaaaaaaaa
						acaaaaaaagaabaaaaaaaaaaaegacbaaaabaaaaaaefaaaaajpcaabaaaacaaaaaa
						ogbkbaaaabaaaaaaeghobaaaaaaaaaaaaagabaaaaaaaaaaadcaaaaakhcaabaaa
						abaaaaaaegidcaaaaaaaaaaaaeaaaaaaagaabaaaacaaaaaaegacbaaaabaaaaaa
						dgaaaaaeabmaaaaaakaabaaaacaaaaaaaaaaaaaihcaabaaaabaaaaaaegacbaaa
						abaaaaaaegidcaaaaaaaaaaaafaaaaaaaoaaaaahmcaabaaaaaaaaaaaagaebaaa
						abaaaaaakgakbaaaabaaaaaaaaaaaaaidcaabaaaaaaaaaaaogakbaiaebaaaaaa
						aaaaaaaaegaabaaaaaaaaaaadiaaaaaidcaabaaaaaaaaaaaegaabaaaaaaaaaaa
						agiacaaaaaaaaaaaagaaaaaaapaaaaahecaabaaaaaaaaaaaegaabaaaaaaaaaaa
						egaabaaaaaaaaaaaelaaaaafecaabaaaaaaaaaaackaabaaaaaaaaaaaaoaaaaah
						dcaabaaaaaaaaaaaegaabaaaaaaaaaaakgakbaaaaaaaaaaaddaaaaaiecaabaaa
						aaaaaaaackaabaaaaaaaaaaabkiacaaaaaaaaaaaagaaaaaadiaaaaaieccabaaa
						aaaaaaaackaabaaaaaaaaaaackiacaaaaaaaaaaaagaaaaaadcaaaaapdccabaaa
						aaaaaaaaegaabaaaaaaaaaaaaceaaaaaaaaaaadpaaaaaadpaaaaaaaaaaaaaaaa
						aceaaaaaaaaaaadpaaaaaadpaaaaaaaaaaaaaaaadgaaaaaficcabaaaaaaaaaaa
						abeaaaaaaaaaaaaadoaaaaabejfdeheogiaaaaaaadaaaaaaaiaaaaaafaaaaaaa
						aaaaaaaaabaaaaaaadaaaaaaaaaaaaaaapaaaaaafmaaaaaaaaaaaaaaaaaaaaaa
						adaaaaaaabaaaaaaadadaaaafmaaaaaaabaaaaaaaaaaaaaaadaaaaaaabaaaaaa
						amamaaaafdfgfpfagphdgjhegjgpgoaafeeffiedepepfceeaaklklklepfdeheo
						emaaaaaaacaaaaaaaiaaaaaadiaaaaaaaaaaaaaaaaaaaaaaadaaaaaaaaaaaaaa
						apaaaaaaecaaaaaaaaaaaaaaaaaaaaaaadaaaaaappppppppabaoaaaafdfgfpfe
						gbhcghgfheaafdfgfpeegfhahegiaakl""
						}

						}

			#LINE 78

					}
				}
				FallBack Off
			}";
			}
			else if (Application.unityVersion.StartsWith("3."))
			{
				// This variant has the same pass state, uniforms and fragment math as the other
				// branch, but carries only opengl, d3d9, gles and glesdesktop programs, with no
				// d3d11 or d3d11_9x entries. In the d3d9 vertex program the second texcoord's y
				// becomes 1-y when _MainTex_TexelSize.y is negative. For example, with y texel
				// size -1/720, uv (0.3,0.2) samples depth at (0.3,0.8), while position rebuilding
				// still uses (0.3,0.2). If the texel size is positive, both texcoords stay equal.
				// The opengl and gles vertex programs copy the texcoord to both outputs unchanged.
				// Each GLES fragment entry holds only "!!GLES", because its vertex entry's text
				// already contains both the VERTEX and FRAGMENT sections, chosen by #ifdef.
				return @"
		Shader ""Hidden/Easyflow/ReprojectionVectors"" {
			Properties {
				_MainTex (""-"", 2D) = """" {}
			}
			SubShader {
				Cull Off ZTest Always Blend Off Fog { Mode Off }
				ZWrite On
				Pass {
					Program ""vp"" {
						// Vertex combos: 1
						//   opengl - ALU: 6 to 6
						//   d3d9 - ALU: 14 to 14
						SubProgram ""opengl "" {
						Keywords { }
						Bind ""vertex"" Vertex
						Bind ""texcoord"" TexCoord0
						""!!ARBvp1.0
						# 6 ALU
						PARAM c[5] = { program.local[0],
								state.matrix.mvp };
						MOV result.texcoord[0].xy, vertex.texcoord[0];
						MOV result.texcoord[1].xy, vertex.texcoord[0];
						DP4 result.position.w, vertex.position, c[4];
						DP4 result.position.z, vertex.position, c[3];
						DP4 result.position.y, vertex.position, c[2];
						DP4 result.position.x, vertex.position, c[1];
						END
						# 6 instructions, 0 R-regs
						""
						}

						SubProgram ""d3d9 "" {
						Keywords { }
						Bind ""vertex"" Vertex
						Bind ""texcoord"" TexCoord0
						Matrix 0 [glstate_matrix_mvp]
						Vector 4 [_MainTex_TexelSize]
						""vs_2_0
						; 14 ALU
						def c5, 0.00000000, 1.00000000, 0, 0
						dcl_position0 v0
						dcl_texcoord0 v1
						mov r0.x, c5
						slt r0.x, c4.y, r0
						max r0.x, -r0, r0
						slt r0.x, c5, r0
						add r0.y, -r0.x, c5
						mul r0.z, v1.y, r0.y
						add r0.y, -v1, c5
						mad oT1.y, r0.x, r0, r0.z
						mov oT0.xy, v1
						dp4 oPos.w, v0, c3
						dp4 oPos.z, v0, c2
						dp4 oPos.y, v0, c1
						dp4 oPos.x, v0, c0
						mov oT1.x, v1
						""
						}

						SubProgram ""gles "" {
						Keywords { }
						""!!GLES
						#define SHADER_API_GLES 1
						#define tex2D texture2D


						#ifdef VERTEX
						#define gl_ModelViewProjectionMatrix glstate_matrix_mvp
						uniform mat4 glstate_matrix_mvp;

						varying highp vec2 xlv_TEXCOORD1;
						varying highp vec2 xlv_TEXCOORD0;

						attribute vec4 _glesMultiTexCoord0;
						attribute vec4 _glesVertex;
						void main ()
						{
						  highp vec2 tmpvar_1;
						  highp vec2 tmpvar_2;
						  mediump vec2 tmpvar_3;
						  tmpvar_3 = _glesMultiTexCoord0.xy;
						  tmpvar_1 = tmpvar_3;
						  mediump vec2 tmpvar_4;
						  tmpvar_4 = _glesMultiTexCoord0.xy;
						  tmpvar_2 = tmpvar_4;
						  gl_Position = (gl_ModelViewProjectionMatrix * _glesVertex);
						  xlv_TEXCOORD0 = tmpvar_1;
						  xlv_TEXCOORD1 = tmpvar_2;
						}



						#endif
						#ifdef FRAGMENT

						#define SHADER_API_GLES 1
						#define SHADER_API_MOBILE 1

						#line 136
						struct v2f_vertex_lit {
						    highp vec2 uv;
						    lowp vec4 diff;
						    lowp vec4 spec;
						};
						#line 172
						struct v2f_img {
						    highp vec4 pos;
						    mediump vec2 uv;
						};
						#line 166
						struct appdata_img {
						    highp vec4 vertex;
						    mediump vec2 texcoord;
						};
						#line 294
						struct v2f {
						    highp vec4 pos;
						    highp vec2 uv;
						    highp vec2 uv_rt;
						};
						#line 316
						struct f2b {
						    mediump vec4 color;
						    highp float depth;
						};
						uniform sampler2D _CameraDepthTexture;
						uniform highp mat4 _EFLOW_MATRIX_CURR_REPROJ;
						uniform highp float _EFLOW_MAX_VELOCITY;
						uniform highp float _EFLOW_MOTION_SCALE;
						uniform highp float _EFLOW_RCP_MAX_VELOCITY;
						f2b frag( in v2f i );
						#line 322
						f2b frag( in v2f i ) {
						    highp float depth;
						    highp vec4 pos_curr;
						    highp vec4 pos_prev;
						    mediump vec4 motion;
						    f2b o;
						    depth = texture2D( _CameraDepthTexture, i.uv_rt).x;
						    pos_curr = vec4( ((i.uv.xy * 2.00000) - 1.00000), depth, 1.00000);
						    #line 326
						    pos_prev = (_EFLOW_MATRIX_CURR_REPROJ * pos_curr);
						    pos_prev = (pos_prev / pos_prev.w);
						    pos_curr = (pos_curr / pos_curr.w);
						    motion = ((pos_curr - pos_prev) * _EFLOW_MOTION_SCALE);
						    #line 330
						    motion.z = length(motion.xy);
						    motion.xy = (((motion.xy / motion.z) * 0.500000) + 0.500000);
						    motion.z = (min( motion.z, _EFLOW_MAX_VELOCITY) * _EFLOW_RCP_MAX_VELOCITY);
						    #line 334
						    o.color = vec4( motion.xyz, 0.000000);
						    o.depth = depth;
						    return o;
						}
						varying highp vec2 xlv_TEXCOORD0;
						varying highp vec2 xlv_TEXCOORD1;
						void main() {
						    f2b xl_retval;
						    v2f xlt_i;
						    xlt_i.pos = vec4(0.0);
						    xlt_i.uv = vec2( xlv_TEXCOORD0);
						    xlt_i.uv_rt = vec2( xlv_TEXCOORD1);
						    xl_retval = frag( xlt_i);
						    gl_FragData[0] = vec4( xl_retval.color);
						    gl_FragDepth = float( xl_retval.depth);
						}
						/* NOTE: GLSL optimization failed
						0:70(15): error: `gl_FragDepth' undeclared
						0:70(15): error: type mismatch
						*/


						#endif""
						}

						SubProgram ""glesdesktop "" {
						Keywords { }
						""!!GLES
						#define SHADER_API_GLES 1
						#define tex2D texture2D


						#ifdef VERTEX
						#define gl_ModelViewProjectionMatrix glstate_matrix_mvp
						uniform mat4 glstate_matrix_mvp;

						varying highp vec2 xlv_TEXCOORD1;
						varying highp vec2 xlv_TEXCOORD0;

						attribute vec4 _glesMultiTexCoord0;
						attribute vec4 _glesVertex;
						void main ()
						{
						  highp vec2 tmpvar_1;
						  highp vec2 tmpvar_2;
						  mediump vec2 tmpvar_3;
						  tmpvar_3 = _glesMultiTexCoord0.xy;
						  tmpvar_1 = tmpvar_3;
						  mediump vec2 tmpvar_4;
						  tmpvar_4 = _glesMultiTexCoord0.xy;
						  tmpvar_2 = tmpvar_4;
						  gl_Position = (gl_ModelViewProjectionMatrix * _glesVertex);
						  xlv_TEXCOORD0 = tmpvar_1;
						  xlv_TEXCOORD1 = tmpvar_2;
						}



						#endif
						#ifdef FRAGMENT

						#define SHADER_API_GLES 1
						#define SHADER_API_DESKTOP 1

						#line 136
						struct v2f_vertex_lit {
						    highp vec2 uv;
						    lowp vec4 diff;
						    lowp vec4 spec;
						};
						#line 172
						struct v2f_img {
						    highp vec4 pos;
						    mediump vec2 uv;
						};
						#line 166
						struct appdata_img {
						    highp vec4 vertex;
						    mediump vec2 texcoord;
						};
						#line 297
						struct v2f {
						    highp vec4 pos;
						    highp vec2 uv;
						    highp vec2 uv_rt;
						};
						#line 319
						struct f2b {
						    mediump vec4 color;
						    highp float depth;
						};
						uniform sampler2D _CameraDepthTexture;
						uniform highp mat4 _EFLOW_MATRIX_CURR_REPROJ;
						uniform highp float _EFLOW_MAX_VELOCITY;
						uniform highp float _EFLOW_MOTION_SCALE;
						uniform highp float _EFLOW_RCP_MAX_VELOCITY;
						f2b frag( in v2f i );
						#line 325
						f2b frag( in v2f i ) {
						    highp float depth;
						    highp vec4 pos_curr;
						    highp vec4 pos_prev;
						    mediump vec4 motion;
						    f2b o;
						    depth = texture2D( _CameraDepthTexture, i.uv_rt).x;
						    pos_curr = vec4( ((i.uv.xy * 2.00000) - 1.00000), depth, 1.00000);
						    #line 329
						    pos_prev = (_EFLOW_MATRIX_CURR_REPROJ * pos_curr);
						    pos_prev = (pos_prev / pos_prev.w);
						    pos_curr = (pos_curr / pos_curr.w);
						    motion = ((pos_curr - pos_prev) * _EFLOW_MOTION_SCALE);
						    #line 333
						    motion.z = length(motion.xy);
						    motion.xy = (((motion.xy / motion.z) * 0.500000) + 0.500000);
						    motion.z = (min( motion.z, _EFLOW_MAX_VELOCITY) * _EFLOW_RCP_MAX_VELOCITY);
						    #line 337
						    o.color = vec4( motion.xyz, 0.000000);
						    o.depth = depth;
						    return o;
						}
						varying highp vec2 xlv_TEXCOORD0;
						varying highp vec2 xlv_TEXCOORD1;
						void main() {
						    f2b xl_retval;
						    v2f xlt_i;
						    xlt_i.pos = vec4(0.0);
						    xlt_i.uv = vec2( xlv_TEXCOORD0);
						    xlt_i.uv_rt = vec2( xlv_TEXCOORD1);
						    xl_retval = frag( xlt_i);
						    gl_FragData[0] = vec4( xl_retval.color);
						    gl_FragDepth = float( xl_retval.depth);
						}
						/* NOTE: GLSL optimization failed
						0:70(15): error: `gl_FragDepth' undeclared
						0:70(15): error: type mismatch
						*/


						#endif""
						}

						}
						Program ""fp"" {
						// Fragment combos: 1
						//   opengl - ALU: 21 to 21, TEX: 1 to 1
						//   d3d9 - ALU: 22 to 22, TEX: 1 to 1
						SubProgram ""opengl "" {
						Keywords { }
						Matrix 0 [_EFLOW_MATRIX_CURR_REPROJ]
						Float 4 [_EFLOW_MOTION_SCALE]
						Float 5 [_EFLOW_MAX_VELOCITY]
						Float 6 [_EFLOW_RCP_MAX_VELOCITY]
						SetTexture 0 [_CameraDepthTexture] 2D
						""!!ARBfp1.0
						OPTION ARB_precision_hint_fastest;
						# 21 ALU, 1 TEX
						PARAM c[8] = { program.local[0..6],
								{ 2, 1, 0.5, 0 } };
						TEMP R0;
						TEMP R1;
						TEX R0.x, fragment.texcoord[1], texture[0], 2D;
						MAD R1.xy, fragment.texcoord[0], c[7].x, -c[7].y;
						MOV R1.w, c[7].y;
						MOV R1.z, R0.x;
						DP4 R0.y, R1, c[3];
						DP4 R0.w, R1, c[1];
						RCP R0.y, R0.y;
						DP4 R0.z, R1, c[0];
						MUL R0.zw, R0, R0.y;
						MAD R0.zw, R1.xyxy, c[7].y, -R0;
						MUL R0.zw, R0, c[4].x;
						MUL R1.xy, R0.zwzw, R0.zwzw;
						ADD R0.y, R1.x, R1;
						RSQ R0.y, R0.y;
						MUL R0.zw, R0.y, R0;
						RCP R1.x, R0.y;
						MIN R0.y, R1.x, c[5].x;
						MAD result.color.xy, R0.zwzw, c[7].z, c[7].z;
						MUL result.color.z, R0.y, c[6].x;
						MOV result.depth.z, R0.x;
						MOV result.color.w, c[7];
						END
						# 21 instructions, 2 R-regs
						""
						}

						SubProgram ""d3d9 "" {
						Keywords { }
						Matrix 0 [_EFLOW_MATRIX_CURR_REPROJ]
						Float 4 [_EFLOW_MOTION_SCALE]
						Float 5 [_EFLOW_MAX_VELOCITY]
						Float 6 [_EFLOW_RCP_MAX_VELOCITY]
						SetTexture 0 [_CameraDepthTexture] 2D
						""ps_2_0
						; 22 ALU, 1 TEX
						dcl_2d s0
						def c7, 2.00000000, -1.00000000, 1.00000000, 0.50000000
						def c8, 0.00000000, 0, 0, 0
						dcl t0.xy
						dcl t1.xy
						texld r2, t1, s0
						mov r0.z, r2.x
						mad r1.xy, t0, c7.x, c7.y
						mov r1.z, r2.x
						mov r1.w, c7.z
						dp4 r0.x, r1, c3
						dp4 r3.y, r1, c1
						dp4 r3.x, r1, c0
						rcp r0.x, r0.x
						mul r0.xy, r3, r0.x
						mad r0.xy, r1, c7.z, -r0
						mul r3.xy, r0, c4.x
						mul_pp r0.xy, r3, r3
						add_pp r0.x, r0, r0.y
						rsq_pp r1.x, r0.x
						rcp_pp r0.x, r1.x
						mul_pp r1.xy, r1.x, r3
						min_pp r0.x, r0, c5
						mad r1.xy, r1, c7.w, c7.w
						mul r1.z, r0.x, c6.x
						mov_pp r1.w, c8.x
						mov_pp oC0, r1
						mov oDepth, r0.z
						""
						}

						SubProgram ""gles "" {
						Keywords { }
						""!!GLES""
						}

						SubProgram ""glesdesktop "" {
						Keywords { }
						""!!GLES""
						}

						}

			#LINE 78

					}
				}
				FallBack Off
			}";
			}
			// Any version string starting with neither "4." nor "3.", such as "5.0.0f4", reaches
			// this line and yields an empty string rather than shader text or an exception.
			// Callers that build a shader from the result therefore have to check for length zero
			// themselves.
			return "";
		}
	}
}
