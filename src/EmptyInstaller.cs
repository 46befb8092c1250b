/*
 * Zenject installer whose InstallBindings adds no bindings to the container.
 */
using UnityEngine;
using externalLib;
using LitJson;
using Zenject;

public class EmptyInstaller : MonoInstaller
{
	public override void InstallBindings()
	{

		}
	}
