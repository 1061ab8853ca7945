/*
 * Runs the same background exchange against a plunger and lighting device: about every 33 ms it
 * writes one five-short packet, taken from the queue or a zero status poll when the queue is
 * empty, and reads five shorts of status. The game side queues game-state and light-flash
 * commands, and reads the plunger bit and version from the last status reply. Init must be called
 * first to build the queue, status array and thread.
 */
using UnityEngine;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;

public class LightboardControl
{
	/// <summary>
	/// Shorts per outgoing packet, shared with the nested packet class.
	/// </summary>
	const int SendBufferSize = 5;
	string lightUdevFilename;
	Thread lightBoardThread;
	bool lightBoardThreadQuit;
	short[] lightBoardResponse;
	// Filled by the game thread and emptied by the board thread.
	ConcurrentQueue<lightBoardSendPacket> sendPacketQueue;
	bool writeSuccessful;
	
	FileStream fs;
	BinaryWriter bw;
	BinaryReader br;

	enum lightBoardCommands : short {
		status_command = 0,
		game_state_command = 1,
		light_flash_command = 2,
		MaxLightBoardCommands
	};

	enum lightBoardGameStates : short {
		poweringUp = 0,
		attractState = 1,
		gamePlaying = 2,
		playerLaunched = 3,
		gameOver = 4,
		gameWinner = 5,
		jackpotWinner = 6,
	};

	/// <summary>
	/// MaxResponses, 5, is how many shorts each reply holds.
	/// </summary>
	enum lightBoardResponsePacket : short {
		sequenceNumber = 0,
		bootCount,
		versionMajor,
		versionMinor,
		plungerInput = 4,
		MaxResponses
	};

	const short PlungerInputMask = 0x0001;
		
	/// <summary>
	/// Last requested light state, resent whole by queueStateChange; no packet goes out for this
	/// initial value until a setter runs.
	/// </summary>
	short gameState = (short)lightBoardGameStates.attractState;
	/// <summary>
	/// Count returned by monitorFrameLightFlash; as a short it wraps to -32768 after 32767 flashes.
	/// </summary>
	short lightSignal = 0;
	
	public void Init( )
	{
		sendPacketQueue = new ConcurrentQueue<lightBoardSendPacket>();
		lightUdevFilename = "/dev/CCPlunger";
		lightBoardThreadQuit = false;

		lightBoardResponse = new short [(int)lightBoardResponsePacket.MaxResponses];
        
		for( int index = 0; index < (int)lightBoardResponsePacket.MaxResponses; index++ )
		    lightBoardResponse[index] = 0;

		writeSuccessful = false;

		// initialize board, once the response array is there for it to read into
		lightBoardThread = new Thread( lightBoardThreadFunction );
		lightBoardThread.Start();
	}
	
	void open()
	{
		//Open the fileStream 
		try
		{
			// Failures are swallowed here, leaving the streams unusable until writeCommand fails
			// and reset reopens them.
			fs = new FileStream( lightUdevFilename, FileMode.Open );
		}
		catch
		{
		}
		//Create a new BinaryWriter object 
		try
		{
			bw = new BinaryWriter( fs );
		}
		catch
		{
		}

		//Create a new BinaryReader object 
		try
		{
			br = new BinaryReader( fs );
		}
		catch
		{
		}
	}

	void close()
	{
		//clean up 
		try
		{
			bw.Close();

		}
		catch
		{
		}
		try
		{
			br.Close();
		}
		catch
		{
		}
		try
		{
			fs.Close();
		}
		catch
		{
		}
	}


	void reset()
    {
        close();
        open();
	}

	
	public void Quit()
	{
		// The thread sees this at its next loop check and then closes the device; nothing waits
		// for it to finish.
		lightBoardThreadQuit = true;
	}


	void lightBoardThreadFunction()
	{
		open();
		while( !lightBoardThreadQuit )
		{
			// Failure path: a 100 ms pause and a reopen, before the normal 33 ms wait.
			writeSuccessful = writeCommand( getNextSendPacket() );

			if (writeSuccessful == false)
			{
				//  did not write good data, wait briefly and then reset
	          Thread.Sleep( 100);

				reset();
			}
        
          Thread.Sleep( 33);
        }
		
		close();
    }

	lightBoardSendPacket getNextSendPacket()
	{ 
		lightBoardSendPacket newPacket;

		// On an empty queue, the default packet's command 0 polls status.
		if( !sendPacketQueue.TryDequeue( out newPacket ) )
			newPacket = new lightBoardSendPacket(); // status command

		return newPacket; 
	}

	/// <summary>
	/// Writes SendBufferSize shorts and reads MaxResponses shorts; any exception returns false,
	/// possibly after some status slots have already changed.
	/// </summary>
	bool writeCommand( lightBoardSendPacket sendPacket )
    {
		try
		{
			fs.Flush();
		}
		catch
		{
			return false;
		}

		// Write the data.
		for( int index = 0; index < SendBufferSize; index++ )
		{
			try
			{
			    bw.Write( sendPacket.getBuffer( index ) );
			}
			catch
			{
				return false;
            }
		}
		
		// Read the response...
		for( int index = 0; index < (int)lightBoardResponsePacket.MaxResponses; index++ )
		{
			try
			{
				lightBoardResponse[index] = br.ReadInt16();
			}
			catch
			{
				return false;
			}
		}
		return true;

    }



	public short monitorFrameLightFlash()
	{
		// create monitor frame light flash packet, and queue it up to send
		lightBoardSendPacket packet = new lightBoardSendPacket( (short)lightBoardCommands.light_flash_command, 2, 0 );
		sendPacketQueue.Enqueue( packet );

		return ++lightSignal;
	}

	void queueStateChange()
	{
		lightBoardSendPacket packet;
		// setPlayingState, for example, queues [1,2,0,0,0].
		packet = new lightBoardSendPacket( (short)lightBoardCommands.game_state_command, gameState, 0 );
		sendPacketQueue.Enqueue( packet );
	}

	public void setAttractState()
	{
		gameState = (short)lightBoardGameStates.attractState;
		queueStateChange();
	}

	public void setPlayingState()
	{
		gameState = (short)lightBoardGameStates.gamePlaying;
		queueStateChange();
	}


	public void setPlayerLaunchedState()
	{
		gameState = (short)lightBoardGameStates.playerLaunched;
		queueStateChange();
	}
	
	public void setGameOverState()
	{
		gameState = (short)lightBoardGameStates.gameOver;
		queueStateChange();
	}

		public void setWinnerState()
	{
		gameState = (short)lightBoardGameStates.gameWinner;
		queueStateChange();
	}

	public void setJackpotState()
	{
		gameState = (short)lightBoardGameStates.jackpotWinner;
		queueStateChange();
	}

	public bool cannonFired()
	{
		short temp = lightBoardResponse[ (short)lightBoardResponsePacket.plungerInput ];
		// Reads bit 0 of the last plunger word, so it keeps returning true until a later reply
		// clears that bit.
		if (( temp & PlungerInputMask ) == PlungerInputMask )
			return true;
		else
			return false;
	}
			
	
	public string returnVersionString()
	{
		// Not Found covers both a zero major version and a failed latest exchange.
		if( lightBoardResponse[(short)lightBoardResponsePacket.versionMajor] == 0 ||
			!writeSuccessful )
			return( "Not Found" );
		else
			return( lightBoardResponse[(short)lightBoardResponsePacket.versionMajor].ToString() + "." + lightBoardResponse[(short)lightBoardResponsePacket.versionMinor].ToString() );		
	}	

		
	/// <summary>
	/// Packet layout: command, two parameters, two zero pads.
	/// </summary>
	public class lightBoardSendPacket { 
		short[] sendBuffer;

		public lightBoardSendPacket( short Initcommand = 0, 
								 short Initparam1 = 0, 
								 short Initparam2 = 0)
		{
			sendBuffer = new short[SendBufferSize];
			sendBuffer[0] = Initcommand; 
			sendBuffer[1] = Initparam1; 
			sendBuffer[2] = Initparam2; 
			sendBuffer[3] = 0;  //padding
			sendBuffer[4] = 0; //padding
		}

		public short getBuffer( int aindex ) { return sendBuffer[aindex]; }
	} // lightBoardSendPacket
} // lightboardControl class
