/*
 * Enum of four integration schemes: Euler, two Verlet forms, midpoint.
 */
using UnityEngine;

public enum MegaIntegrator { Euler, Verlet, VerletTimeCorrected, MidPoint };
