/*
 * Talks to a door board through a device file from a background thread that, about every 33 ms,
 * writes one five-short command packet and reads back seven shorts of status. Game code queues
 * commands through the public methods and the thread dequeues them. When the queue is empty a
 * status packet is sent instead, so the board is polled continuously. Getters read the latest
 * status array the thread fills in. Init must run before any other call, since it creates the
 * queue, the status array and the thread.
 */
using UnityEngine;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;

public class DoorboardControl
{

	/// <summary>
	/// Command codes written into the first short of a send packet.
	/// </summary>
	enum doorBoardCommands : short {
		status_command = 0,
		reset_credits = 1,
		subtract_credits = 2,
		reset_tickets = 3,
		add_tickets = 4,
		increment_game_counter_command = 5,
		increment_ticket_counter_command = 6,
		coin_lockout_command = 7,
	};

	/// <summary>
	/// Indices into the status reply; MaxResponses, 7, is the number of shorts read after each
	/// command.
	/// </summary>
	enum doorBoardResponsePacket : short {
		sequenceNumber = 0,
		bootCount,
		versionMajor,
		versionMinor,
		CreditsOnDoor = 4,
		TicketsOnDoor,
		InputsOnDoor,
		MaxResponses
	};

	string doorUdevFilename;
	int doorNumber{ get; set; }	
	Thread doorBoardThread;
	bool doorBoardThreadQuit;
	short[] doorBoardResponse;
	// Filled by the game thread and emptied by the board thread.
	ConcurrentQueue<doorBoardSendPacket> sendPacketQueue;
	/// <summary>
	/// Result of the most recent exchange; returnVersionString reports Not Found while it is false.
	/// </summary>
	bool writeSuccessful;
	
	FileStream fs;
	BinaryWriter bw;
	BinaryReader br;
    	
	const short input_menu_button_mask = 0x0001;
	const short input_select_button_mask = 0x0002;
	const short input_low_tickets_mask = 0x0004;

	public void Init( int doorNumberInit )
	{
		sendPacketQueue = new ConcurrentQueue<doorBoardSendPacket>();
		setDoorNumber( doorNumberInit );
		doorBoardThreadQuit = false;

		// The array is zeroed so getters return 0 before the first reply arrives.
		doorBoardResponse = new short [(int)doorBoardResponsePacket.MaxResponses];
        
		for( int index = 0; index < (int)doorBoardResponsePacket.MaxResponses; index++ )
		    doorBoardResponse[index] = 0;

		writeSuccessful = false;

		// initialize board, once the response array is there for it to read into
		doorBoardThread = new Thread( doorBoardThreadFunction );
		doorBoardThread.Start();
	}
	
	/// <summary>
	/// Each step swallows its exception, so a missing device leaves the stream fields unusable;
	/// writeCommand then fails on its first call and the thread retries.
	/// </summary>
	void open()
	{
		//Open the fileStream 
		try
		{
			fs = new FileStream( doorUdevFilename, FileMode.Open );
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
        // Reopening after a failed exchange lets the board recover once the device is available
        // again.
        close();
        open();
	}
	
	public void Quit()
	{
		// Only sets the flag; the thread finishes its current cycle, then closes the device.
		doorBoardThreadQuit = true;
	}

	public void setDoorNumber( int number )
	{
		// Any number other than 1, including negatives, selects door 0.
		switch( number )
		{
		// If invalid number, the default to door board 0
		default:
		case 0:
			doorUdevFilename = "/dev/DoorBoard1";
			doorNumber = 0;
			break;

		case 1:
			doorUdevFilename = "/dev/DoorBoard2";
			doorNumber = 1;
			break;
		}
	}

	void doorBoardThreadFunction()
	{
		open();
		while( !doorBoardThreadQuit )
		{
			// A failed exchange costs 100 ms plus a reopen, then the usual 33 ms wait, so a
			// missing board is retried about every 133 ms.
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

	doorBoardSendPacket getNextSendPacket()
	{ 
		doorBoardSendPacket newPacket;

		// An empty queue yields an all-zero packet, which is status_command, so the status array
		// keeps refreshing.
		if( !sendPacketQueue.TryDequeue( out newPacket ) )
			newPacket = new doorBoardSendPacket(); // status command

		return newPacket; 
	}

	/// <summary>
	/// Flushes, writes the five shorts little-endian, then reads seven shorts into
	/// doorBoardResponse. Any exception returns false, and a read that fails midway leaves the
	/// earlier slots holding new values and the rest stale.
	/// </summary>
	bool writeCommand( doorBoardSendPacket sendPacket )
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
		for( int index = 0; index < doorBoardSendPacket.BUFFER_SIZE; index++ )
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
		for( int index = 0; index < (int)doorBoardResponsePacket.MaxResponses; index++ )
		{
			try
			{
				doorBoardResponse[index] = br.ReadInt16();
			}
			catch
			{
				return false;
			}
		}

		return true;
    }

    public void clearTickets()
    {
		// create clear ticket packet, and queue it up to send
		doorBoardSendPacket packet = new doorBoardSendPacket( (short)doorBoardCommands.reset_tickets, 0, 0 );
		sendPacketQueue.Enqueue( packet );
	}
	
    public void clearCredits()
    {
		doorBoardSendPacket packet = new doorBoardSendPacket( (short)doorBoardCommands.reset_credits, 0, 0 );
		sendPacketQueue.Enqueue( packet );
	}

	public void issueTickets( int amount )
	{
		// issueTickets(5) queues [4,5,0,0,0] and then a ticket-counter packet [6,5,0,0,0]; the
		// cast to short makes amounts above 32767 wrap.
		doorBoardSendPacket packet = new doorBoardSendPacket( (short)doorBoardCommands.add_tickets, (short)amount, 0 );
		sendPacketQueue.Enqueue( packet );

		incrementTicketCounter( (uint)amount );
	}
	
	public void subtractCredits( uint numberCredits )
	{
		doorBoardSendPacket packet = new doorBoardSendPacket( (short)doorBoardCommands.subtract_credits, (short)numberCredits, 0 );
		sendPacketQueue.Enqueue( packet );
	}

	public void coinLockout( bool val )
	{
		doorBoardSendPacket packet;

		if( val == true )
			packet = new doorBoardSendPacket( (short)doorBoardCommands.coin_lockout_command, 1, 0 );
		else
			packet = new doorBoardSendPacket( (short)doorBoardCommands.coin_lockout_command, 0, 0 );
	
		sendPacketQueue.Enqueue( packet );
	}
	

	public void incrementGameCounter(uint numberOfTics)
	{
		doorBoardSendPacket packet = new doorBoardSendPacket( (short)doorBoardCommands.increment_game_counter_command, (short)numberOfTics, 0 );
		sendPacketQueue.Enqueue( packet );
	}

	public void incrementTicketCounter(uint numberOfTics)
	{
		doorBoardSendPacket packet = new doorBoardSendPacket( (short)doorBoardCommands.increment_ticket_counter_command, (short)numberOfTics, 0 );
		sendPacketQueue.Enqueue( packet );
	}
	
	public int returnTickets()
	{
		return doorBoardResponse[ (short)doorBoardResponsePacket.TicketsOnDoor ];
	}

	public int returnCredits()
	{
		return doorBoardResponse[ (short)doorBoardResponsePacket.CreditsOnDoor ];
	}

	public bool isMenuButtonPressed()
	{
		short temp = doorBoardResponse[ (short)doorBoardResponsePacket.InputsOnDoor ];
		// Tests bit 0 of the inputs word; inputs 0x0005 give menu true and select false.
		if (( temp & input_menu_button_mask ) == input_menu_button_mask )
			return true;
		else
			return false;
	}

	public bool isMenuSelectButtonPressed()
	{
		short temp = doorBoardResponse[ (short)doorBoardResponsePacket.InputsOnDoor ];
		if (( temp & input_select_button_mask ) == input_select_button_mask )
			return true;
		else
			return false;
	}

	public bool isLowTickets()
	{
		short temp = doorBoardResponse[ (short)doorBoardResponsePacket.InputsOnDoor ];
		// Returns true only when bit 2 is clear, so inputs 0x0005 report false here.
		if (( temp & input_low_tickets_mask ) == input_low_tickets_mask )
			return false;
		else
			return true;

	}

	public short getInput()
	{
		return doorBoardResponse[ (short)doorBoardResponsePacket.InputsOnDoor ];
	}
	public string returnVersionString()
	{
		// A zero major version or a failed last exchange reports Not Found; otherwise major 1 and
		// minor 4 give "1.4".
		if( doorBoardResponse[(short)doorBoardResponsePacket.versionMajor] == 0 ||
			!writeSuccessful )
			return( "Not Found" );
		else
			return( doorBoardResponse[(short)doorBoardResponsePacket.versionMajor].ToString() + "." + doorBoardResponse[(short)doorBoardResponsePacket.versionMinor].ToString() );		
	}	
	
		

/// <summary>
/// Fixed five-short command frame of command, two parameters and two zero pads; the parameterless
/// form is the status poll.
/// </summary>
public class doorBoardSendPacket { 
	short[] sendBuffer;

	public doorBoardSendPacket( short Initcommand = 0, 
							 short Initparam1 = 0, 
							 short Initparam2 = 0)
	{
		sendBuffer = new short[BUFFER_SIZE];
		sendBuffer[0] = Initcommand; 
		sendBuffer[1] = Initparam1; 
		sendBuffer[2] = Initparam2; 
		sendBuffer[3] = 0;  //padding
		sendBuffer[4] = 0;  //padding
	}

	public short getBuffer( int aindex ) { return sendBuffer[aindex]; }

	internal const int BUFFER_SIZE  = 5;

}

} // DoorboardControl class
